// Stand-in for the web interface of ASIC miners: each given address answers as one Antminer or Whatsminer, with its
// own web login and settings kept in memory, for the endpoints the program's batch commands call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AsicWeb
{
    /// <summary>
    /// Usage: AsicWeb host[:port]=antminer|whatsminer,user,password ... (port 80 by default; 127.0.0.2, 127.0.0.3 ...
    /// give several miners on this machine). Every request needs HTTP basic authentication with the miner's login,
    /// else 401. Antminer: GET /cgi-bin/get_miner_conf.cgi (its settings), POST /cgi-bin/set_miner_conf.cgi (a JSON
    /// object whose keys are stored), POST /cgi-bin/blink.cgi {"blink":bool}. Whatsminer: POST /api {"cmd":...}:
    /// get_miner_info, set_target_freq {"percent"}, set_power_pct {"percent"}, enable_btminer_fast_boot,
    /// disable_btminer_fast_boot, set_low_power, set_normal_power, set_high_power. Values out of range are refused.
    /// </summary>
    public static class Program
    {
        private sealed class Miner
        {
            public string Kind;
            public string Username;
            public string Password;
            public readonly JObject Settings = new JObject();
        }

        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: AsicWeb host[:port]=antminer|whatsminer,user,password ...");
                return 1;
            }
            var tasks = new List<Task>();
            foreach (string arg in args)
            {
                string[] parts = arg.Split('=', 2);
                string[] values = parts[1].Split(',');
                string address = parts[0].Contains(':') ? parts[0] : parts[0] + ":80";
                var miner = new Miner { Kind = values[0], Username = values[1], Password = values[2] };
                if (miner.Kind == "antminer")
                {
                    miner.Settings["miner-mode"] = 0;
                    miner.Settings["blink"] = false;
                }
                else
                {
                    miner.Settings["target_freq"] = 0;
                    miner.Settings["power_pct"] = 100;
                    miner.Settings["fast_boot"] = false;
                    miner.Settings["power_mode"] = "normal";
                }
                var listener = new HttpListener();
                listener.Prefixes.Add("http://" + address + "/");
                listener.Start();
                Console.WriteLine("AsicWeb " + miner.Kind + " on http://" + address + "/");
                tasks.Add(Task.Run(() => Serve(listener, miner)));
            }
            Console.Out.Flush();
            Task.WaitAll(tasks.ToArray());
            return 0;
        }

        private static void Serve(HttpListener listener, Miner miner)
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                int status = 200;
                JObject reply;
                lock (miner)
                {
                    try
                    {
                        if (!Authorized(context.Request, miner))
                        {
                            status = 401;
                            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"asic\"");
                            reply = new JObject { ["error"] = "unauthorized" };
                        }
                        else
                        {
                            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                            reply = Answer(miner, context.Request.HttpMethod, context.Request.Url.AbsolutePath, body, ref status);
                        }
                    }
                    catch (JsonException e)
                    {
                        status = 400;
                        reply = new JObject { ["error"] = e.Message };
                    }
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + status);
                byte[] data = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        private static bool Authorized(HttpListenerRequest request, Miner miner)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic "))
                return false;
            string login = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6)));
            return login == miner.Username + ":" + miner.Password;
        }

        private static JObject Answer(Miner miner, string method, string path, string body, ref int status)
        {
            if (miner.Kind == "antminer")
            {
                if (method == "GET" && path == "/cgi-bin/get_miner_conf.cgi")
                    return (JObject)miner.Settings.DeepClone();
                if (method == "POST" && path == "/cgi-bin/set_miner_conf.cgi")
                {
                    JObject changes = JObject.Parse(body);
                    JToken mode = changes["miner-mode"];
                    if (mode != null && (mode.Type != JTokenType.Integer || (int)mode < 0 || (int)mode > 1))
                        return new JObject { ["stats"] = "error", ["msg"] = "miner-mode must be 0 or 1" };
                    foreach (var change in changes)
                        miner.Settings[change.Key] = change.Value;
                    return new JObject { ["stats"] = "success", ["msg"] = "OK!" };
                }
                if (method == "POST" && path == "/cgi-bin/blink.cgi")
                {
                    JToken blink = JObject.Parse(body)["blink"];
                    if (blink == null || blink.Type != JTokenType.Boolean)
                        return new JObject { ["stats"] = "error", ["msg"] = "blink must be true or false" };
                    miner.Settings["blink"] = blink;
                    return new JObject { ["stats"] = "success", ["msg"] = "OK!" };
                }
            }
            else if (method == "POST" && path == "/api")
            {
                JObject request = JObject.Parse(body);
                string cmd = (string)request["cmd"];
                switch (cmd)
                {
                    case "get_miner_info":
                        return new JObject { ["STATUS"] = "S", ["Msg"] = miner.Settings.DeepClone() };
                    case "set_target_freq":
                        return SetPercent(miner, "target_freq", request, -100, 100);
                    case "set_power_pct":
                        return SetPercent(miner, "power_pct", request, 0, 100);
                    case "enable_btminer_fast_boot":
                    case "disable_btminer_fast_boot":
                        miner.Settings["fast_boot"] = cmd.StartsWith("enable");
                        return Ok();
                    case "set_low_power":
                    case "set_normal_power":
                    case "set_high_power":
                        miner.Settings["power_mode"] = cmd.Split('_')[1];
                        return Ok();
                }
                return new JObject { ["STATUS"] = "E", ["Msg"] = "invalid cmd" };
            }
            status = 404;
            return new JObject { ["error"] = "not found" };
        }

        private static JObject SetPercent(Miner miner, string key, JObject request, int min, int max)
        {
            int percent;
            if (!int.TryParse((string)request["percent"], out percent) || percent < min || percent > max)
                return new JObject { ["STATUS"] = "E", ["Msg"] = "percent out of range " + min + ".." + max };
            miner.Settings[key] = percent;
            return Ok();
        }

        private static JObject Ok()
        {
            return new JObject { ["STATUS"] = "S", ["Msg"] = "ok" };
        }
    }
}
