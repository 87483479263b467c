namespace bbttu
{
	/// <summary>
	/// Argon2 variant (its type number, 0 being Argon2d).
	/// </summary>
	internal enum nlaew
	{
		sixiu = 1, // Argon2i
		lcwzt = 2, // Argon2id
	}
}
