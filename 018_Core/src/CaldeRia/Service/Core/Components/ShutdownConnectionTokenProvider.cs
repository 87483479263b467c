using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;

namespace CaldeRia.Service.Core.Components
{
    /// <summary>
    /// Tokens that report the service's shutdown to a session run for one manager connection.
    /// </summary>
    public class ShutdownConnectionTokenProvider : IShutdownConnectionTokenProvider
    {
        private readonly IShutdownToken serviceToken;

        public ShutdownConnectionTokenProvider(IShutdownToken serviceToken)
        {
            this.serviceToken = serviceToken;
        }

        public IShutdownConnectionToken Create(int connectionId)
        {
            return new ConnectionToken(serviceToken);
        }

        public IShutdownConnectionToken Create()
        {
            return new ConnectionToken(serviceToken);
        }

        private class ConnectionToken : IShutdownConnectionToken
        {
            private readonly IShutdownToken serviceToken;
            private bool disposed;

            public ConnectionToken(IShutdownToken serviceToken)
            {
                this.serviceToken = serviceToken;
            }

            public bool IsShuttingDown
            {
                get { return disposed || serviceToken.IsShuttingDown; }
            }

            public void SleepSecondsObserveShutdown(int seconds)
            {
                serviceToken.SleepSecondsObserveShutdown(seconds);
            }

            public void Dispose()
            {
                disposed = true;
            }
        }
    }
}
