// Stand-in for the outside web services: serves the files of a folder on 127.0.0.1, the request's host and path giving the file (folder/host/path).
using System;
using System.IO;
using System.Net;

namespace WebStandIn
{
    /// <summary>
    /// Usage: WebStandIn &lt;folder&gt; [port, default 8180]. With CALDERIA_WEB_REDIRECT=http://127.0.0.1:8180/
    /// the program's web helper sends https://host/path?query here as /host/path?query, answered with
    /// folder/host/path (a folder answers with its file "index"); the query and method do not matter.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WebStandIn <folder> [port]");
                return 2;
            }
            string root = Path.GetFullPath(args[0]);
            int port = args.Length > 1 ? int.Parse(args[1]) : 8180;

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + root + " on http://127.0.0.1:" + port + "/");
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                Answer(root, context);
            }
            return 0;
        }

        private static void Answer(string root, HttpListenerContext context)
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.GetFullPath(Path.Combine(root, relative));
            if (Directory.Exists(path)) path = Path.Combine(path, "index");
            bool found = path.StartsWith(root, StringComparison.Ordinal) && File.Exists(path);
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + (found ? path : "404"));

            using (HttpListenerResponse response = context.Response)
            {
                if (!found)
                {
                    response.StatusCode = 404;
                    return;
                }
                byte[] body = File.ReadAllBytes(path);
                response.ContentType = GetContentType(path);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
        }

        private static string GetContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".json": return "application/json";
                case ".html": return "text/html";
                case ".xml": return "application/xml";
                default: return "text/plain";
            }
        }
    }
}
