using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Creates shutdown tokens either for one connection ID or with no connection.
    /// </summary>
    public interface IShutdownConnectionTokenProvider
    {
        IShutdownToken Create(int connectionId);
        IShutdownToken Create();
    }
}
