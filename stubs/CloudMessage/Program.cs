// Stand-in for the maker's cloud message service, on 127.0.0.1: it takes the mail, SMS and Telegram messages the
// desktop's cloud manager posts for its account and records them (in memory and one JSON line each on its output);
// it sends nothing on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudMessage
{
    /// <summary>
    /// Usage: CloudMessage &lt;port&gt;. Give the program http://127.0.0.1:port as the cloud base URL (/proxy=). Routes:
    ///   POST /cloud/message?u=&amp;p=   a message as JSON {type, to, subject, body}; u is the account's e-mail in
    ///                                 Base64, p its password; without both it is answered 401
    ///   GET  /cloud/messages           the recorded messages as a JSON array, each with its account
    /// </summary>
    public static class Program
    {
        private static readonly JsonArray messages = new JsonArray();

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: CloudMessage <port>");
                return 2;
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Cloud message service on http://127.0.0.1:" + args[0]);
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                string reply = string.Empty;
                try
                {
                    context.Response.StatusCode = Answer(context.Request, out reply);
                }
                catch (Exception e) when (e is JsonException || e is FormatException || e is InvalidOperationException)
                {
                    context.Response.StatusCode = 400;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            return 0;
        }

        private static int Answer(HttpListenerRequest request, out string reply)
        {
            reply = string.Empty;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "GET" && path == "/cloud/messages")
            {
                lock (messages)
                    reply = messages.ToJsonString();
                return 200;
            }
            if (request.HttpMethod != "POST" || path != "/cloud/message")
                return 404;
            string user = request.QueryString["u"], password = request.QueryString["p"];
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
                return 401;
            JsonObject message = JsonNode.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd()).AsObject();
            message["account"] = Encoding.UTF8.GetString(Convert.FromBase64String(user));
            lock (messages)
                messages.Add(message);
            Console.WriteLine(message.ToJsonString());
            return 200;
        }
    }
}
