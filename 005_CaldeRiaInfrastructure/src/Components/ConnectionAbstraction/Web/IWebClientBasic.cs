/*
 * Disposable contract for a simple web client: credentials plus a string download.
 */
using System;
using System.Net;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web
{
    public interface IWebClientBasic : IDisposable
    {
        ICredentials Credentials { set; get; }
        string DownloadString(string address);
    }
}
