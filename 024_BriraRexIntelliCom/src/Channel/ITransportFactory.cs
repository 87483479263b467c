using System.Threading.Tasks;

namespace BriraRex.IntelliCom.Channel
{
    /// <summary>
    /// Opens transports to one endpoint; Connect returns null when the connection fails.
    /// </summary>
    public interface ITransportFactory
    {
        string Endpoint { get; }

        Task<ITransport> Connect();
    }
}
