/*
 * Serializable settings for port, password, log level and a hide flag; the constructor sets
 * LogLevel to Standard, and the others keep their type defaults.
 */
using System;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Entities
{
    [Serializable()]
    public class ServiceConfig
    {
        public ServiceConfig()
        {
            this.LogLevel = LogLevel.Standard;
        }

        public int Port { get; set; }
        public string Password { get; set; }
        public LogLevel LogLevel { get; set; }
        public bool Hide { get; set; }
    }
}
