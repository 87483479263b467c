// Stand-in for the maker's licence check service (001's CheckRegSoap contract, SOAP action http://tempuri.org/Check) on 127.0.0.1: it refuses every registration check, so the program stays its unregistered edition.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LicenseServer
{
    /// <summary>
    /// Usage: LicenseServer [port, default 19660]. Every SOAP request on any path is answered with a SOAP 1.1
    /// fault (HTTP 500) saying the registration is not accepted; any other request gets 403. It never
    /// answers a check with a result, so nothing it sends can be read as an accepted key.
    /// </summary>
    public static class Program
    {
        private const string Refusal =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><soap:Fault>" +
            "<faultcode>soap:Client</faultcode><faultstring>Registration not accepted</faultstring>" +
            "</soap:Fault></soap:Body></soap:Envelope>";

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 19660;
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Licence check stand-in (refuses all) on http://127.0.0.1:" + port + "/");
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string action = request.Headers["SOAPAction"];
                bool soap = action != null || (request.ContentType ?? string.Empty).Contains("xml");
                using (var reader = new StreamReader(request.InputStream))
                {
                    reader.ReadToEnd();
                }
                Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " " + (action ?? string.Empty) + " -> refused");
                try
                {
                    using (HttpListenerResponse response = context.Response)
                    {
                        if (!soap)
                        {
                            response.StatusCode = 403;
                            continue;
                        }
                        byte[] body = Encoding.UTF8.GetBytes(Refusal);
                        response.StatusCode = 500;
                        response.ContentType = "text/xml; charset=utf-8";
                        response.ContentLength64 = body.Length;
                        response.OutputStream.Write(body, 0, body.Length);
                    }
                }
                catch (ObjectDisposedException)
                {
                    // the listener has answered the request itself
                }
            }
            return 0;
        }
    }
}
