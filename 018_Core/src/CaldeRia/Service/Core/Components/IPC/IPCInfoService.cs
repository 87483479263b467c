using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.Service.Core.Components.IPC
{
    /// <summary>
    /// Publishes an info object for local tools: it is written as XML to a file named after its
    /// type in the given folder, every few seconds until the service is closed, which removes
    /// the file.
    /// </summary>
    public class IPCInfoService<T> where T : class
    {
        private const int IntervalMs = 5000;

        private readonly string folder;
        private CancellationTokenSource closing;

        public IPCInfoService(string folder)
        {
            this.folder = folder;
        }

        public string InfoFile
        {
            get { return Path.Combine(folder, typeof(T).Name + ".xml"); }
        }

        /// <summary>
        /// The folder exists when this returns; the task runs until CloseService.
        /// </summary>
        public Task StartService(Func<T> getInfo)
        {
            Directory.CreateDirectory(folder);
            closing = new CancellationTokenSource();
            var token = closing.Token;
            return Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        string temp = InfoFile + ".tmp";
                        XmlHelper.SerializeToFile(getInfo(), temp);
                        File.Move(temp, InfoFile, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "IPCInfoService");
                    }

                    try
                    {
                        await Task.Delay(IntervalMs, token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
            });
        }

        public void CloseService()
        {
            closing?.Cancel();
            IOHelper.SafeRemoveFile(InfoFile);
        }
    }
}
