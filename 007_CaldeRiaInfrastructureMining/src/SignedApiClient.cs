/*
 * Sends requests signed with an HMAC to fixed API endpoints. Each call first downloads a fresh
 * nonce, then builds a query string from the nonce, the version and any arguments, and signs it
 * with the HMAC key. The request carries the auth token in the User-Agent header. GetObject posts
 * through Get, which turns the reply into JSON through BalanceAdapterHelper, while GetRawData
 * returns the text of a GET. Send returns null when no nonce is received.
 */
using System;

using Newtonsoft.Json.Linq;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;
using CaldeRia.Infrastructure.Mining.PoolBalances;
using GARVARO.Infrastructure.Crypto;

sealed class SignedApiClient
{
    private readonly string authToken;
    private readonly string hmacKey;

    public SignedApiClient(string authToken, string hmacKey)
    {
        this.authToken = authToken;
        this.hmacKey = hmacKey;
    }

    public object GetObject(string chain)
    {
        return Get("https://api.chainexplorer.com/Nodes", "chain=" + chain, true);
    }

    public string GetRawData()
    {
        return Send("https://api.chainexplorer.com/Status", null, false);
    }

    private object Get(string url, string args, bool post)
    {
        return BalanceAdapterHelper.GetJsonString(Send(url, args, post));
    }

    private string Send(string url, string args, bool post)
    {
        dynamic nonceData = JObject.Parse(ConnectionAbstractionFactory.CreateWebFull().DownloadString("https://api.chainexplorer.com/Nonce"));
        string nonce = nonceData?.nonce;

        if (nonce != null)
        {
            string service_path = "nonce=" + nonce + "&version=v4";
            if (!string.IsNullOrEmpty(args))
            {
                // Arguments without a leading "&" get one, so "chain=X" becomes
                // "nonce=N&version=v4&chain=X".
                if (!args.StartsWith("&"))
                {
                    service_path += "&";
                }
                service_path += args;
            }

            // The signature covers only the query string, not the base URL, and is appended as the
            // last parameter.
            string hmacresult = HmacHelper.HashSHA256(service_path, hmacKey);
            IWebClientFull webClient = ConnectionAbstractionFactory.CreateWebFull();
            webClient.Headers.Add("User-Agent", authToken);
            webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            string callPath = url + "?" + service_path + "&hmac=" + hmacresult;

            if (!post)
            {
                return webClient.DownloadString(callPath);
            }
            return webClient.UploadString(callPath, string.Empty);
        }
        return null;
    }
}
