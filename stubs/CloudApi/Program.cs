// Stand-in for the maker's cloud API that 006's CloudConnectSetup and RemoteHostHandler call, on 127.0.0.1: sign-in, remote host registration (agent and ASIC tokens), token checks, host list and removal, kept in memory.
// It also serves the routes of 003's CloudManager (ClientServerConstants): the commands waiting for an account, the
// compressed state upload, the alert settings, the password check and the message service (recording what it is
// asked to send), and two portal routes through which the account's
// owner queues commands and reads what the program uploaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using GARVARO.Infrastructure.Crypto;
using K4os.Compression.LZ4;

namespace CloudApi
{
    /// <summary>
    /// Usage: CloudApi &lt;port&gt; &lt;email:password&gt; [email:password ...]. The program's base URL is
    /// http://127.0.0.1:port (006 appends /api). Routes, as the callers build them:
    ///   POST   /api/login                 Basic e-mail and password: an account token
    ///   GET    /api/login                 Bearer token: 200 when the token is known, else 401
    ///   POST   /api/login/remoteAgent     Basic e-mail and password, or Bearer account token (the security
    ///   POST   /api/login/remoteAsic      token), host info as JSON: registers a host, answers its token and cloud id
    ///   GET    /api/api/v1/remoteHost     Bearer account token: the account's hosts; Bearer host token: that host
    ///   DELETE /api/api/v1/remoteHost     Bearer token, JSON array of cloud ids: removes them from its account
    /// The cloud manager's routes take the account as u (Base64 e-mail) and p (Base64 of the password as the
    /// program's SimpleAES encrypts it); a wrong pair is answered 401:
    ///   GET    /cloud/commands            the commands queued for the account, then no more: {userId, webCommandList}
    ///   POST   /cloud/state               site, miners; LZ4 block after 4 bytes, OrigDataSize header: kept per account
    ///   POST   /cloud/config              the alert settings as JSON: kept per account
    ///   POST   /cloud/verify              200 when the pair matches
    ///   POST   /cloud/message             a mail, SMS or Telegram message {type, to, subject, body}: recorded
    ///   POST   /portal/commands           Basic e-mail and password, JSON array of {commandType, commandParameters,
    ///                                     subAccountId}: queued for the account
    ///   GET    /portal/state              Basic e-mail and password: {site, miners, state, config, messages} as last sent
    /// </summary>
    public static class Program
    {
        private const int RemoteAsic = 0;
        private const int RemoteAgent = 1;

        private static readonly Dictionary<string, string> passwords = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> accountTokens = new Dictionary<string, string>();
        private static readonly Dictionary<string, JsonObject> hosts = new Dictionary<string, JsonObject>();
        private static readonly Dictionary<string, string> hostOwners = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> hostTokens = new Dictionary<string, string>();
        private static readonly Dictionary<string, JsonArray> queuedCommands = new Dictionary<string, JsonArray>();
        private static readonly Dictionary<string, JsonObject> uploads = new Dictionary<string, JsonObject>();

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: CloudApi <port> <email:password> [email:password ...]");
                return 2;
            }
            foreach (string account in args.Skip(1))
            {
                int colon = account.IndexOf(':');
                passwords[account.Substring(0, colon)] = account.Substring(colon + 1);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Cloud API on http://127.0.0.1:" + args[0]);
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                int status;
                JsonNode body = null;
                try
                {
                    status = Answer(context.Request, out body);
                }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException || e is ArgumentException)
                {
                    status = 400;
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " -> " + status);
                try
                {
                    using (HttpListenerResponse response = context.Response)
                    {
                        response.StatusCode = status;
                        if (body != null)
                        {
                            byte[] bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
                            response.ContentType = "application/json";
                            response.ContentLength64 = bytes.Length;
                            response.OutputStream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                    // the listener has answered the request itself (a POST without a length)
                }
            }
            return 0;
        }

        private static int Answer(HttpListenerRequest request, out JsonNode body)
        {
            body = null;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string method = request.HttpMethod;

            if (path == "/api/login" && method == "POST")
            {
                string email = GetAccountFromPassword(request);
                if (email == null) return 401;
                string token = NewId();
                accountTokens[token] = email;
                body = Token(token, null);
                return 200;
            }
            if (path == "/api/login" && method == "GET")
            {
                string bearer = GetBearer(request);
                return bearer != null && (accountTokens.ContainsKey(bearer) || hostTokens.ContainsKey(bearer)) ? 200 : 401;
            }
            if ((path == "/api/login/remoteAgent" || path == "/api/login/remoteAsic") && method == "POST")
            {
                string email = GetAccountFromPassword(request);
                string bearer = GetBearer(request);
                if (email == null && bearer != null) accountTokens.TryGetValue(bearer, out email);
                if (email == null) return 401;

                JsonObject info = JsonNode.Parse(ReadBody(request)).AsObject();
                string cloudId = NewId();
                string token = NewId();
                DateTime now = DateTime.UtcNow;
                hosts[cloudId] = new JsonObject
                {
                    ["cloudId"] = cloudId,
                    ["remoteType"] = path.EndsWith("remoteAgent") ? RemoteAgent : RemoteAsic,
                    ["createDate"] = now,
                    ["state"] = 0,
                    ["stateDate"] = now,
                    ["hostname"] = (string)info["hostname"],
                    ["macaddr"] = (string)info["macaddr"],
                    ["ipaddr"] = (string)info["ipaddr"],
                    ["description"] = (string)info["description"]
                };
                hostOwners[cloudId] = email;
                hostTokens[token] = cloudId;
                body = Token(token, cloudId);
                return 200;
            }
            if (path.StartsWith("/cloud/"))
                return AnswerCloud(request, path, method, out body);
            if (path == "/portal/commands" && method == "POST")
            {
                string email = GetAccountFromPassword(request);
                if (email == null) return 401;
                JsonArray commands = JsonNode.Parse(ReadBody(request)).AsArray();
                if (!queuedCommands.TryGetValue(email, out JsonArray queue)) queuedCommands[email] = queue = new JsonArray();
                foreach (JsonNode command in commands.ToList())
                {
                    commands.Remove(command);
                    queue.Add(command);
                }
                return 200;
            }
            if (path == "/portal/state" && method == "GET")
            {
                string email = GetAccountFromPassword(request);
                if (email == null) return 401;
                if (!uploads.TryGetValue(email, out JsonObject upload)) return 404;
                body = upload.DeepClone();
                return 200;
            }
            if (path == "/api/api/v1/remoteHost")
            {
                string bearer = GetBearer(request) ?? string.Empty;
                string email;
                if (hostTokens.TryGetValue(bearer, out string ownCloudId))
                    email = hostOwners[ownCloudId];
                else if (!accountTokens.TryGetValue(bearer, out email))
                    return 401;

                if (method == "GET")
                {
                    if (ownCloudId != null)
                    {
                        body = hosts[ownCloudId].DeepClone();
                        return 200;
                    }
                    var list = new JsonArray();
                    foreach (var host in hosts.Where(h => hostOwners[h.Key] == email).OrderBy(h => (DateTime)h.Value["createDate"]))
                        list.Add(host.Value.DeepClone());
                    body = new JsonObject { ["remoteHosts"] = list };
                    return 200;
                }
                if (method == "DELETE")
                {
                    List<string> cloudIds = JsonSerializer.Deserialize<List<string>>(ReadBody(request));
                    if (cloudIds == null || cloudIds.Count == 0) return 400;
                    if (cloudIds.Any(id => !hostOwners.TryGetValue(id, out string owner) || owner != email)) return 404;
                    foreach (string id in cloudIds)
                    {
                        hosts.Remove(id);
                        hostOwners.Remove(id);
                        foreach (string token in hostTokens.Where(t => t.Value == id).Select(t => t.Key).ToList())
                            hostTokens.Remove(token);
                    }
                    return 200;
                }
                return 405;
            }
            return 404;
        }

        /// <summary> The routes of the program's cloud manager, the account in the query. </summary>
        private static int AnswerCloud(HttpListenerRequest request, string path, string method, out JsonNode body)
        {
            body = null;
            string email = GetAccountFromQuery(request);
            if (email == null) return 401;
            if (!uploads.TryGetValue(email, out JsonObject upload)) uploads[email] = upload = new JsonObject();

            if (path == "/cloud/commands" && method == "GET")
            {
                queuedCommands.TryGetValue(email, out JsonArray queue);
                queuedCommands.Remove(email);
                body = new JsonObject { ["userId"] = email, ["webCommandList"] = queue ?? new JsonArray() };
                return 200;
            }
            if (path == "/cloud/state" && method == "POST")
            {
                byte[] data;
                using (var buffer = new MemoryStream())
                {
                    request.InputStream.CopyTo(buffer);
                    data = buffer.ToArray();
                }
                var state = new byte[int.Parse(request.Headers["OrigDataSize"])];
                if (data.Length < 4 || LZ4Codec.Decode(data, 4, data.Length - 4, state, 0, state.Length) != state.Length) return 400;
                upload["site"] = int.Parse(request.QueryString["site"]);
                upload["miners"] = int.Parse(request.QueryString["miners"]);
                upload["state"] = JsonNode.Parse(state);
                return 200;
            }
            if (path == "/cloud/config" && method == "POST")
            {
                upload["config"] = JsonNode.Parse(ReadBody(request));
                return 200;
            }
            if (path == "/cloud/verify" && method == "POST")
                return 200;
            if (path == "/cloud/message" && method == "POST")
            {
                // The message service: mail, SMS and Telegram messages are recorded for the account, not sent on.
                JsonObject message = JsonNode.Parse(ReadBody(request)).AsObject();
                if (!(upload["messages"] is JsonArray sent)) upload["messages"] = sent = new JsonArray();
                sent.Add(message);
                Console.WriteLine(message.ToJsonString());
                return 200;
            }
            return 404;
        }

        /// <summary> The account of the u and p query values, or null when they do not match. </summary>
        private static string GetAccountFromQuery(HttpListenerRequest request)
        {
            string email = Encoding.UTF8.GetString(Convert.FromBase64String(request.QueryString["u"] ?? string.Empty));
            string password = SimpleAES.Decrypt(Encoding.UTF8.GetString(Convert.FromBase64String(request.QueryString["p"] ?? string.Empty)));
            return passwords.TryGetValue(email, out string expected) && !string.IsNullOrEmpty(password) && expected == password ? email.ToLowerInvariant() : null;
        }

        private static JsonObject Token(string accessToken, string cloudId)
        {
            return new JsonObject
            {
                ["accessToken"] = accessToken,
                ["tokenType"] = "Bearer",
                ["expiresIn"] = DateTime.UtcNow.AddDays(365),
                ["refreshToken"] = null,
                ["cloudId"] = cloudId
            };
        }

        /// <summary> The account of a Basic e-mail and password header, or null when it does not match. </summary>
        private static string GetAccountFromPassword(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            if (header == null || !header.StartsWith("Basic ")) return null;
            string pair = Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(header.Substring(6)));
            int colon = pair.IndexOf(':');
            if (colon < 0) return null;
            string email = pair.Substring(0, colon);
            return passwords.TryGetValue(email, out string password) && password == pair.Substring(colon + 1) ? email.ToLowerInvariant() : null;
        }

        private static string GetBearer(HttpListenerRequest request)
        {
            string header = request.Headers["Authorization"];
            return header != null && header.StartsWith("Bearer ") ? header.Substring(7) : null;
        }

        private static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string NewId()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }
    }
}
