using ProtoBuf;

namespace BriraRex.IntelliCom.Messaging.Compression
{
	/// <summary>
	/// Compression information of a message.
	/// </summary>
	[ProtoContract]
	public class CompressionInfo
	{
	    /// <summary>
	    /// Creates empty compression information.
	    /// </summary>
	    public CompressionInfo()
		{
		}

	    /// <summary>
	    /// Creates compression information with given name.
	    /// </summary>
	    /// <param name="name"></param>
	    public CompressionInfo(string name)
		{
			// Size stays 0 here. Name is protobuf field 1 and Size field 2; the numbers, not the
			// names, identify them in serialized data.
			Name = name;
		}

	    /// <summary>
	    /// Compression name.
	    /// </summary>
	    [ProtoMember(1)]
        public string Name { get; set; }

	    /// <summary>
	    /// Size.
	    /// </summary>
	    [ProtoMember(2)]
        public int Size { get; set; }
	}
}
