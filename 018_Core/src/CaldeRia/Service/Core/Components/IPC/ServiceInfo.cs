using System;

namespace CaldeRia.Service.Core.Components.IPC
{
    /// <summary>
    /// The running agent's state as local tools read it.
    /// </summary>
    public class ServiceInfo
    {
        public string State { get; set; }

        public DateTime StateDateTime { get; set; }

        public int MinerCount { get; set; }

        public string Protocol { get; set; }

        public int Port { get; set; }

        public string RemoteState { get; set; }

        public DateTime RemoteDateTime { get; set; }

        public string RemoteEndPoint { get; set; }
    }
}
