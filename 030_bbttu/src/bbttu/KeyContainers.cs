using System.Security.Cryptography;

namespace bbttu
{
	/// <summary>
	/// An ASN.1 element that takes raw content (and nested segments of it).
	/// </summary>
	internal interface tdrpv : dghzq
	{
	}

	/// <summary>
	/// CryptoAPI key containers.
	/// </summary>
	internal static class yilia
	{
		private const int ProviderTypeDss = 3;
		private const int ProviderTypeDssDh = 13;

		/// <summary>
		/// Deletes the key container the parameters name (through .NET's CryptoAPI classes); a
		/// missing container or another failure is thrown only when asked.
		/// </summary>
		public static void vxeuy(CspParameters parameters, bool throwOnErrors)
		{
			CspParameters existing = new CspParameters(parameters.ProviderType, parameters.ProviderName, parameters.KeyContainerName);
			existing.KeyNumber = parameters.KeyNumber;
			existing.Flags = parameters.Flags | CspProviderFlags.UseExistingKey;
			try
			{
				if (parameters.ProviderType == ProviderTypeDss || parameters.ProviderType == ProviderTypeDssDh)
				{
					using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider(existing))
					{
						dsa.PersistKeyInCsp = false;
					}
				}
				else
				{
					using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(existing))
					{
						rsa.PersistKeyInCsp = false;
					}
				}
			}
			catch (CryptographicException)
			{
				if (throwOnErrors)
					throw;
			}
		}
	}
}
