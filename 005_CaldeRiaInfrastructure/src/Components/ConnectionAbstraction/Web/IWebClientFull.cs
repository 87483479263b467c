/*
 * Disposable web-client contract whose members match System.Net.WebClient signatures: credentials,
 * cache policy, request and response headers, string download, and data, string or form-value
 * uploads. It repeats IWebClientBasic's members without inheriting that interface.
 */
using System;
using System.Net;
using System.Net.Cache;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web
{
    public interface IWebClientFull : IDisposable
    {
        ICredentials Credentials { get; set; }
        string DownloadString(string address);
        RequestCachePolicy CachePolicy { get; set; }
        WebHeaderCollection Headers { get; set; }
        WebHeaderCollection ResponseHeaders { get; }
        byte[] UploadData(string address, byte[] data);
        string UploadString(string address, string data);
        byte[] UploadValues(string address, System.Collections.Specialized.NameValueCollection data);        
    }
}
