using System;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Creates shutdown tokens either for one connection ID or with no connection.
    /// </summary>
    public interface IShutdownConnectionTokenProvider
    {
        IShutdownConnectionToken Create(int connectionId);
        IShutdownConnectionToken Create();
    }

    /// <summary>
    /// A shutdown token its user disposes when done watching it.
    /// </summary>
    public interface IShutdownConnectionToken : IShutdownToken, IDisposable
    {
    }
}
