namespace Rebex
{
	/// <summary>
	/// The result of a function that returns nothing (lets an action pass where a function is expected).
	/// </summary>
	internal struct Nothing
	{
		/// <summary>
		/// The only value.
		/// </summary>
		public static readonly Nothing Empty = new Nothing();
	}
}
