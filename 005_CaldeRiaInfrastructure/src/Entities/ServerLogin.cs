/*
 * Holds a host name, user name, password and timeout for a server; the timeout defaults to zero,
 * and GetDisplayHost returns the host name unchanged.
 */
using CaldeRia.Infrastructure.Utils;
using CaldeRia.Localization;

namespace CaldeRia.Infrastructure.Entities
{
    public class ServerLogin
    {
        public ServerLogin(string hostname, string username, string password, int timeout = 0)
        {
            Hostname = hostname;
            Username = username;
            Password = password;
            Timeout = timeout;
        }

        public string Hostname { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public int Timeout { get; set; }

        public string GetDisplayHost()
        {
            return Hostname;
        }
    }
}
