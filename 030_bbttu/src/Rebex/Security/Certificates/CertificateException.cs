namespace Rebex.Security.Certificates
{
	using System;
	using System.Security.Cryptography;

	/// <summary>
	/// The exception that is thrown when certificate-related error occurs.
	/// </summary>
	/// <remarks>
	/// This exception thrown for example if certificate validation fails, or if required certificate extension is not found.
	/// </remarks>
	[Serializable]
	public class CertificateException : CryptographicException
	{
		/// <summary>
		/// Constructor used to re-initialize an exception from a stream.
		/// </summary>
		public CertificateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>CertificateException</c> class with a specified error message.
		/// </summary>
		/// <param name="message">Exception description message.</param>
		public CertificateException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <c>CertificateException</c> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">Exception description message.</param>
		/// <param name="innerException">Inner exception that caused the request exception.</param>
		public CertificateException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
