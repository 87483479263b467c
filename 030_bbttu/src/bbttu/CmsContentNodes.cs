/*
 * Defines the nodes for the CMS EncryptedContentInfo and ContentInfo structures, and a wrapper
 * that lets an existing vmxqa be written inside an EncryptedContentInfo. Each node implements
 * dghzq: DerDecoder calls uwbbg with the element's tag, then imspx for each child position so the
 * node can create and hand back the child to fill, and finally puphh to check required fields.
 * DerEncoder calls pujiw, which lists the children to write in order. In both structures the
 * content is optional. It is present only when the position-65536 child was decoded or a
 * non-detached ContentInfo was supplied.
 */
#region Using directives

using System;
using System.Security.Cryptography;

using bbttu;

#endregion

namespace bbttu
{
	/// <summary>
	/// Represents the <b>EncryptedContentInfo</b> structure.
	/// </summary>
	internal class EncryptedContentInfoNode : dghzq
	{
		private Asn1ObjectIdentifier contentType;
		private Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier encryptionAlgorithm;
		private vmxqa content;

		public EncryptedContentInfoNode()
		{ }

		/// <summary>
		/// Copies the content through ContentInfo.ynbbo and keeps the given algorithm object as it
		/// is, without a null check on either argument.
		/// </summary>
		public EncryptedContentInfoNode(Rebex.Security.Cryptography.Pkcs.ContentInfo contentInfo, Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier encryptionAlgorithm)
		{
			this.contentType = new Asn1ObjectIdentifier(contentInfo.ContentType);
			this.content = contentInfo.ynbbo();
			this.encryptionAlgorithm = encryptionAlgorithm;
		}

		public Asn1ObjectIdentifier ContentType { get { return this.contentType; } }

		public Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier EncryptionAlgorithm { get { return this.encryptionAlgorithm; } }

		/// <summary>
		/// The content type and encryption algorithm objects are shared with the original, and only
		/// the content goes through hchec. A null content stays null.
		/// </summary>
		public EncryptedContentInfoNode Clone()
		{
			return new EncryptedContentInfoNode()
			{
				contentType = this.contentType,
				encryptionAlgorithm = this.EncryptionAlgorithm,
				content = this.content == null ? null : this.content.hchec()
			};
		}

		internal vmxqa GetContent() { return this.content; }

		#region Parsing/Encoding

		void dghzq.uwbbg(txldd tag, bool isCons, int contentLength)
		{
			DerDecoder.livxh(txldd.jjqjw, tag, isCons);
		}

		/// <summary>
		/// Position 0 is the content type and 1 the encryption algorithm. Content is read only for
		/// 65536, wrapped in ImplicitlyTaggedElement with txldd.xwouo. Any other value returns null.
		/// </summary>
		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			if (contentLength == 0)
			{
				this.contentType = new Asn1ObjectIdentifier();
				return this.contentType;
			}
			if (contentLength == 1)
			{
				this.encryptionAlgorithm = new Rebex.Security.Cryptography.Pkcs.AlgorithmIdentifier();
				return this.encryptionAlgorithm;
			}
			if (contentLength == 65536)
			{
				this.content = new vmxqa();
				return new ImplicitlyTaggedElement(this.content, 0, txldd.xwouo);
			}
			return null;
		}

		void dghzq.jadec(byte[] content, int offset, int length)
		{

		}

		/// <summary>
		/// Runs after all children are decoded. The type and algorithm are required, but content is
		/// not, so an EncryptedContentInfo without content decodes without error.
		/// </summary>
		void dghzq.puphh()
		{
			if (this.contentType == null)
				throw new System.Security.Cryptography.CryptographicException("Content info does not contain a type.");

			if (this.encryptionAlgorithm == null)
				throw new System.Security.Cryptography.CryptographicException("Content info does not contain an encryption algorithm.");
		}

		/// <summary>
		/// The content child is written only when present, through a ContentWrapperNode inside
		/// implicit tag 0 marked with txldd.jjqjw. With no content, exactly two children are
		/// written.
		/// </summary>
		void dghzq.pujiw(DerEncoder p0)
		{
			if (this.content == null)
				p0.jenbj(new dghzq[] { this.contentType, this.encryptionAlgorithm });
			else
				p0.jenbj(new dghzq[] { this.contentType, this.encryptionAlgorithm, new ImplicitlyTaggedElement(new ContentWrapperNode(this.content), 0, txldd.jjqjw) });
		}

		internal Rebex.Security.Cryptography.SymmetricKeyAlgorithm CreateSymmetricAlgorithm()
		{
			return this.encryptionAlgorithm.ntapn();
		}

		#endregion
	}

	/// <summary>
	/// Wraps an octet string content so that it can only be encoded.
	/// </summary>
	internal class ContentWrapperNode : dghzq
	{
		private readonly vmxqa content;

		public ContentWrapperNode(vmxqa content)
		{
			this.content = content;
		}

		void dghzq.uwbbg(txldd tag, bool isCons, int contentLength)
		{
			throw new NotSupportedException();
		}

		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			throw new NotSupportedException();
		}

		void dghzq.jadec(byte[] content, int offset, int length)
		{
			throw new NotSupportedException();
		}

		void dghzq.puphh()
		{
			throw new NotSupportedException();
		}

		void dghzq.pujiw(DerEncoder p0)
		{
			p0.jenbj(new dghzq[] { this.content });
		}
	}

	/// <summary>
	/// Represents the <b>ContentInfo</b> structure.
	/// </summary>
	internal class ContentOctetStringInfo : dghzq
	{
		private Asn1ObjectIdentifier contentType;
		private vmxqa content;

		public ContentOctetStringInfo()
		{ }

		/// <summary>
		/// A null contentInfo yields the PKCS #7 data content type with no content. A detached
		/// request keeps the real type but leaves content null, so pujiw writes only the type.
		/// </summary>
		public ContentOctetStringInfo(Rebex.Security.Cryptography.Pkcs.ContentInfo contentInfo, bool detached)
		{
			if (contentInfo == null)
			{
				this.contentType = new Asn1ObjectIdentifier("1.2.840.113549.1.7.1");
				return;
			}

			this.contentType = new Asn1ObjectIdentifier(contentInfo.ContentType);

			if (!detached)
				this.content = contentInfo.ynbbo();
		}

		public Asn1ObjectIdentifier ContentType
		{
			get { return this.contentType; }
		}

		public vmxqa GetContent()
		{
			return content;
		}

		public void SetContent(vmxqa value)
		{
			this.content = value;
		}

		/// <summary>
		/// The new copy shares the content type object, and the content goes through hchec when
		/// present.
		/// </summary>
		public ContentOctetStringInfo Clone()
		{
			ContentOctetStringInfo copy = new ContentOctetStringInfo();
			copy.contentType = this.contentType;
			if (content != null)
				copy.content = content.hchec();
			return copy;
		}

		#region Parsing/Encoding

		void dghzq.uwbbg(txldd tag, bool isCons, int contentLength)
		{
			DerDecoder.livxh(txldd.jjqjw, tag, isCons);
		}

		dghzq dghzq.imspx(txldd tag, bool isCons, int contentLength)
		{
			if (contentLength == 0)
			{
				this.contentType = new Asn1ObjectIdentifier();
				return this.contentType;
			}
			// Here the content sits inside explicit tag 0, unlike the implicit tagging
			// EncryptedContentInfoNode uses.
			if (contentLength == 65536)
			{
				this.content = new vmxqa();
				return new ExplicitlyTaggedElement(this.content, 0);
			}
			return null;
		}

		void dghzq.jadec(byte[] content, int offset, int length)
		{

		}

		void dghzq.puphh()
		{
			if (this.contentType == null)
				throw new System.Security.Cryptography.CryptographicException("Content info does not contain a type.");
		}

		void dghzq.pujiw(DerEncoder p0)
		{
			if (content == null)
				p0.jenbj(new dghzq[] { this.contentType });
			else
				p0.jenbj(new dghzq[] { this.contentType, new ExplicitlyTaggedElement(this.content, 0) });
		}

		#endregion
	}
}
