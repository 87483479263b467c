using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.CloudConnect
{
  /// <summary>
  /// Relay request for a command on the miner's API. Proto member numbers fix the wire format, so
  /// existing ones must not be renumbered or reused.
  /// </summary>
  [ProtoContract]
  public class CcApiRequest : ICcRequest
  {
    public CcApiRequest()
    {
    }

    /// <summary>
    /// API command to execute
    /// </summary>
    [ProtoMember(1)]
    public string Command { get; set; }

    /// <summary>
    /// Request timeout
    /// </summary>
    [ProtoMember(2)]
    public int TimeoutSeconds { get; set; }
  }

  /// <summary>
  /// Relay request for an operation such as a reset, chosen by RequestType.
  /// </summary>
  [ProtoContract]
  public class CcOperationRequest : ICcRequest
  {
    public CcOperationRequest()
    {
    }

    /// <summary>
    /// Reset and other operations of machines available through Cloud Connect
    /// </summary>
    [ProtoMember(1)]
    public CcOperationRequestType RequestType { get; set; }

    /// <summary>
    /// Optional operation request based on the type specified in RequestType
    /// </summary>
    [ProtoMember(2)]
    public string Parameter { get; set; }
  }

  /// <summary>
  /// Reply to any relayed request, carried as a single string.
  /// </summary>
  [ProtoContract]
  public class CcRequestResponse
  {
    public CcRequestResponse()
    {
    }

    /// <summary>
    /// Response from executed request
    /// </summary>
    [ProtoMember(1)]
    public string Response { get; set; }
  }

  /// <summary>
  /// Relay request that runs a shell command on the miner.
  /// </summary>
  [ProtoContract]
  public class CcSshRequest : ICcRequest
  {
    public CcSshRequest()
    {
    }

    /// <summary>
    /// Command to be executed through SSH
    /// </summary>
    [ProtoMember(1)]
    public string Command { get; set; }

    /// <summary>
    /// Whether the response of the command is read
    /// </summary>
    [ProtoMember(2)]
    public bool ReadResponse { get; set; }
  }

  /// <summary>
  /// Relay request for an HTTP call made on the miner's behalf, with optional basic credentials and
  /// a raw body.
  /// </summary>
  [ProtoContract]
  public class CcWebRequest : ICcRequest
  {
    public CcWebRequest()
    {
    }

    /// <summary>
    /// GET OR POST http request
    /// </summary>
    [ProtoMember(1)]
    public string Method { get; set; }

    /// <summary>
    /// Url of request
    /// </summary>
    [ProtoMember(2)]
    public string Url { get; set; }

    /// <summary>
    /// Authentication username if needed
    /// </summary>
    [ProtoMember(3)]
    public string Username { get; set; }

    /// <summary>
    /// Authentication password if needed
    /// </summary>
    [ProtoMember(4)]
    public string Password { get; set; }

    /// <summary>
    /// Request timeout
    /// </summary>
    [ProtoMember(5)]
    public int TimeoutSeconds { get; set; }

    /// <summary>
    /// Gets or sets the value of the Content-type HTTP header.
    /// </summary>
    [ProtoMember(6)]
    public string ContentType { get; set; }
    /// <summary>
    /// Gets or sets the value of the Content-length HTTP header.
    /// </summary>
    [ProtoMember(7)]
    public long ContentLength { get; set; }

    /// <summary>
    /// Post body
    /// </summary>
    [ProtoMember(8)]
    public byte[] PostBody { get; set; }
  }
}
