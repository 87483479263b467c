using System;
using bbttu;

namespace Rebex.Security.Cryptography.Pkcs
{
	/// <summary>
	/// Represents the content of a CMS message: its type and its bytes.
	/// </summary>
	public class ContentInfo
	{
		private readonly ObjectIdentifier contentType;
		private readonly byte[] content;

		/// <summary>
		/// Creates a content of the given type; the bytes are copied.
		/// </summary>
		public ContentInfo(ObjectIdentifier contentType, byte[] content)
		{
			if (contentType == null)
				throw new ArgumentNullException("contentType");
			if (content == null)
				throw new ArgumentNullException("content");
			this.contentType = contentType;
			this.content = (byte[])content.Clone();
		}

		/// <summary>
		/// Gets the type of the content.
		/// </summary>
		public ObjectIdentifier ContentType
		{
			get { return this.contentType; }
		}

		/// <summary>
		/// Returns the content as a new OCTET STRING element.
		/// </summary>
		internal vmxqa ynbbo()
		{
			return new vmxqa(this.content);
		}
	}
}
