// Stand-in for a mining rig: answers a cgminer-style API on 127.0.0.1 (one command per connection, reply ends in NUL).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FakeMiner
{
    /// <summary>
    /// Usage: FakeMiner [--port 4028] [--ghs 14000] [--pool url,user]... (--help prints this and ends)
    /// Commands: version, summary, pools, devs, stats, config, privileged, switchpool|n, poolpriority|n,m,...,
    /// addpool|url,user,pass, enablepool|n, disablepool|n, removepool|n, restart (its uptime and
    /// share counters start again), quit; several joined with
    /// '+'. Either JSON {"command":"x","parameter":"y"} or plain text "x|y".
    /// The pools are listed and numbered in their priority order: as a cgminer-style miner does,
    /// switchpool makes the pool the first by priority, and poolpriority puts the pools named
    /// first in that order, the rest after them; the first enabled pool is then mined on.
    /// </summary>
    public static class Program
    {
        private class Pool
        {
            public string Url;
            public string User;
            public bool Enabled = true;
            public long Accepted;
        }

        private static DateTime Started = DateTime.UtcNow;
        private static readonly List<Pool> Pools = new List<Pool>();
        private static int _activePool;
        private static double _ghs = 14000;
        private static int _when;
        private static DateTime _activeSince = Started;

        public static int Main(string[] args)
        {
            if (Array.IndexOf(args, "--help") >= 0)
            {
                Console.WriteLine("Usage: FakeMiner [--port 4028] [--ghs 14000] [--pool url,user]...");
                return 0;
            }
            int port = 4028;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": port = int.Parse(args[i + 1]); break;
                    case "--ghs": _ghs = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--pool":
                        string[] p = args[i + 1].Split(',');
                        Pools.Add(new Pool { Url = p[0], User = p.Length > 1 ? p[1] : string.Empty });
                        break;
                }
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("FakeMiner listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);

            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    client.ReceiveTimeout = 5000;
                    byte[] buffer = new byte[4096];
                    int read = stream.Read(buffer, 0, buffer.Length);
                    string request = Encoding.ASCII.GetString(buffer, 0, read).Trim('\0', ' ', '\r', '\n');

                    bool quit;
                    string reply = Answer(request, out quit);
                    byte[] bytes = Encoding.ASCII.GetBytes(reply + "\0");
                    stream.Write(bytes, 0, bytes.Length);
                    if (quit)
                        return 0;
                }
            }
        }

        private static string Answer(string request, out bool quit)
        {
            quit = false;
            string command = request, parameter = null;
            bool json = request.StartsWith("{");
            if (json)
            {
                JObject o = JObject.Parse(request);
                command = (string)o["command"] ?? string.Empty;
                parameter = (string)o["parameter"];
            }
            else if (request.Contains("|"))
            {
                parameter = request.Substring(request.IndexOf('|') + 1);
                command = request.Substring(0, request.IndexOf('|'));
            }

            _when = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            string[] commands = command.Split('+');
            if (commands.Length == 1)
            {
                JObject single = Run(commands[0], parameter, ref quit);
                return json ? single.ToString(Formatting.None) : ToText(single);
            }

            // Joined commands: one member per command, each holding that command's reply.
            JObject joined = new JObject();
            foreach (string c in commands)
                joined[c] = new JArray(Run(c, parameter, ref quit));
            return joined.ToString(Formatting.None);
        }

        private static JObject Run(string command, string parameter, ref bool quit)
        {
            long elapsed = (long)(DateTime.UtcNow - Started).TotalSeconds;
            switch (command)
            {
                case "version":
                    return Reply("S", 22, "CGMiner versions", "VERSION", new JObject { ["CGMiner"] = "4.11.1", ["API"] = "3.7", ["Miner"] = "FakeMiner" });
                case "summary":
                    return Reply("S", 11, "Summary", "SUMMARY", new JObject
                    {
                        ["Elapsed"] = elapsed,
                        ["GHS 5s"] = _ghs,
                        ["GHS av"] = _ghs,
                        ["MHS 5s"] = _ghs * 1000,
                        ["MHS av"] = _ghs * 1000,
                        ["Accepted"] = Pools.Sum(p => p.Accepted) + AcceptedSoFar(),
                        ["Rejected"] = 0,
                        ["Hardware Errors"] = 0
                    });
                case "pools":
                    return Reply("S", 7, Pools.Count + " Pool(s)", "POOLS", Pools.Select((p, i) => new JObject
                    {
                        ["POOL"] = i,
                        ["URL"] = p.Url,
                        ["User"] = p.User,
                        ["Status"] = p.Enabled ? "Alive" : "Disabled",
                        ["Priority"] = i,
                        ["Stratum Active"] = i == _activePool && p.Enabled,
                        ["Accepted"] = p.Accepted + (i == _activePool ? AcceptedSoFar() : 0)
                    }).ToArray());
                case "devs":
                    return Reply("S", 9, "1 ASC(s)", "DEVS", new JObject
                    {
                        ["ASC"] = 0,
                        ["Name"] = "FakeAsic",
                        ["Enabled"] = "Y",
                        ["Status"] = "Alive",
                        ["Temperature"] = 60.0,
                        ["MHS av"] = _ghs * 1000,
                        ["Device Elapsed"] = elapsed
                    });
                case "stats":
                    return Reply("S", 70, "CGMiner stats", "STATS", new JObject { ["STATS"] = 0, ["ID"] = "FAKE0", ["Elapsed"] = elapsed, ["Type"] = "FakeMiner" });
                case "config":
                    return Reply("S", 33, "CGMiner config", "CONFIG", new JObject { ["ASC Count"] = 1, ["Pool Count"] = Pools.Count, ["Strategy"] = "Failover" });
                case "switchpool":
                    return WithPool(parameter, i =>
                    {
                        Pools[i].Enabled = true;
                        Prioritize(new[] { Pools[i] });
                    }, "Switching to pool");
                case "poolpriority":
                    string[] order = (parameter ?? string.Empty).Split(',');
                    if (order.Any(n => !int.TryParse(n, out int k) || k < 0 || k >= Pools.Count))
                        return Reply("E", 26, "Invalid pool id " + parameter, null, null);
                    Prioritize(order.Select(n => Pools[int.Parse(n)]).Distinct().ToList());
                    return Reply("S", 67, "Changed pool priorities", null, null);
                case "enablepool":
                    return WithPool(parameter, i => Pools[i].Enabled = true, "Enabling pool");
                case "disablepool":
                    return WithPool(parameter, i => Pools[i].Enabled = false, "Disabling pool");
                case "removepool":
                    return WithPool(parameter, i =>
                    {
                        Pools.RemoveAt(i);
                        if (_activePool >= Pools.Count) _activePool = 0;
                    }, "Removed pool");
                case "addpool":
                    string[] parts = (parameter ?? string.Empty).Split(',');
                    if (parts.Length < 2 || parts[0].Length == 0)
                        return Reply("E", 52, "Invalid addpool details '" + parameter + "'", null, null);
                    Pools.Add(new Pool { Url = parts[0], User = parts[1] });
                    return Reply("S", 55, "Added pool " + (Pools.Count - 1) + ": '" + parts[0] + "'", null, null);
                case "privileged":
                    return Reply("S", 46, "Privileged access OK", null, null);
                case "restart":
                    Started = _activeSince = DateTime.UtcNow;
                    Pools.ForEach(p => p.Accepted = 0);
                    return Reply("S", 0, "RESTART", null, null);
                case "quit":
                    quit = true;
                    return Reply("S", 23, "BYE", null, null);
                default:
                    return Reply("E", 14, "Invalid command", null, null);
            }
        }

        /// <summary>
        /// Puts the pools first in this order and has the first enabled one mined on.
        /// </summary>
        private static void Prioritize(IList<Pool> first)
        {
            Pool active = Pools[_activePool];
            Pools.RemoveAll(first.Contains);
            Pools.InsertRange(0, first);
            int next = Math.Max(0, Pools.FindIndex(p => p.Enabled));
            if (Pools[next] != active)
            {
                active.Accepted += AcceptedSoFar();
                _activeSince = DateTime.UtcNow;
            }
            _activePool = next;
        }

        /// <summary>
        /// Shares found on the active pool since it became active, at one share per 10 TH.
        /// </summary>
        private static long AcceptedSoFar()
        {
            return Pools.Count == 0 ? 0 : (long)((DateTime.UtcNow - _activeSince).TotalSeconds * _ghs / 10000);
        }

        private static JObject WithPool(string parameter, Action<int> action, string message)
        {
            if (!int.TryParse(parameter, out int index) || index < 0 || index >= Pools.Count)
                return Reply("E", 26, "Invalid pool id " + parameter, null, null);
            action(index);
            return Reply("S", 27, message + " " + index, null, null);
        }

        private static JObject Reply(string status, int code, string message, string section, object content)
        {
            var reply = new JObject
            {
                ["STATUS"] = new JArray(new JObject { ["STATUS"] = status, ["When"] = _when, ["Code"] = code, ["Msg"] = message, ["Description"] = "FakeMiner" })
            };
            if (section != null)
                reply[section] = content is JObject[] many ? new JArray(many) : new JArray(content);
            return reply;
        }

        /// <summary>
        /// The plain-text form: sections separated by '|', fields as name=value joined by ','.
        /// </summary>
        private static string ToText(JObject reply)
        {
            var sb = new StringBuilder();
            foreach (var section in reply.Properties())
                foreach (JObject item in section.Value)
                    sb.Append(string.Join(",", item.Properties().Select(p => p.Name + "=" + p.Value))).Append('|');
            return sb.ToString();
        }
    }
}
