namespace bbttu
{
	/// <summary>
	/// A buffer of wire data items are written to.
	/// </summary>
	internal interface qiemp
	{
	}

	/// <summary>
	/// An item that writes itself to a data buffer.
	/// </summary>
	internal interface zwhpy
	{
		void ziyln(qiemp buffer);
	}
}

namespace Rebex.Internal
{
	/// <summary>
	/// An authenticated encryption (AEAD) transform; its encryptor and decryptor add how the
	/// authentication tag is finished.
	/// </summary>
	internal interface IAeadTransform
	{
	}
}

namespace Rebex.Internal
{
	/// <summary>
	/// A part of a protocol engine.
	/// </summary>
	internal interface IProtocolComponent
	{
	}

	/// <summary>
	/// A channel of a protocol engine.
	/// </summary>
	internal abstract class ProtocolChannel
	{
	}

	/// <summary>
	/// A message of a protocol engine.
	/// </summary>
	internal abstract class ProtocolMessage
	{
	}
}

namespace bbttu
{
	/// <summary>
	/// Extended properties of a file-system node.
	/// </summary>
	internal interface ohyrl
	{
	}
}

namespace bbttu
{
	/// <summary>
	/// Text that does not have the expected format.
	/// </summary>
	internal class scsih : System.FormatException
	{
		public scsih(string message)
			: base(message)
		{
		}
	}
}
