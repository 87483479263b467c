/*
 * Sends GET requests, optionally signed, to an API rooted at urlRoot. For a signed call, Get
 * splits the relative URL into path and query and builds a message from the key, the
 * caller-supplied time, a fresh GUID nonce, the organization id, the method, the path and the
 * query. It joins these fields with zero characters, hashes the message with HMAC-SHA256 keyed by
 * the secret, and sends the hex digest in headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace CaldeRia.Infrastructure.Mining.PoolBalances.Adapters
{
    public class NicehashCryptoHelper
    {
        private string urlRoot;
        private string orgId;
        private string apiKey;
        private string apiSecret;

        public NicehashCryptoHelper(string urlRoot, string orgId, string apiKey, string apiSecret)
        {
            this.urlRoot = urlRoot;
            this.orgId = orgId;
            this.apiKey = apiKey;
            this.apiSecret = apiSecret;
        }

        /// <summary>
        /// The field order is fixed, and the two null entries keep empty positions in the message.
        /// The body field is appended only when it is non-empty, so an empty body does not even add
        /// a separator.
        /// </summary>
        private static string getSignature(string apiSecret, string apiKey, string time, string nonce,
            string orgId, string method, string path, string query, string encodedRequestBody)
        {
            var xauth = new List<string>();
            xauth.Add(apiKey);
            xauth.Add(time);
            xauth.Add(nonce);
            xauth.Add(null);
            xauth.Add(orgId);
            xauth.Add(null);
            xauth.Add(method);
            xauth.Add(path == null ? null : path);
            xauth.Add(query == null ? null : (query));
            if (encodedRequestBody != null && encodedRequestBody.Length > 0) xauth.Add((encodedRequestBody));

            return hmac_sha256(getMessage(xauth), apiSecret);
        }

        private static string getPath(string url)
        {
            return url.Split('?')[0];
        }

        /// <summary>
        /// A URL without '?' gives a null query, which becomes an empty last field. For "/a/b?x=1",
        /// the path is "/a/b" and the query is "x=1"; any text after a second '?' is dropped.
        /// </summary>
        private static string getQuery(string url)
        {
            var arr = url.Split('?');
            if (arr.Length == 1) return null;
            return arr[1];
        }

        /// <summary>
        /// A 0x00 separator goes before every element except the first, and null elements add
        /// nothing, so ["k", null, "o"] becomes "k\0\0o".
        /// </summary>
        private static String getMessage(List<string> xArr)
        {
            var sb = new StringBuilder();
            var first = true;
            foreach (var k in xArr)
            {
                if (!first) sb.Append((char)0x00);
                else first = false;
                if (k != null) sb.Append(k);
            }

            return sb.ToString();
        }

        /// <summary>
        /// The message and the key are both encoded with Encoding.Default, and the 32-byte digest
        /// becomes 64 lowercase hex characters.
        /// </summary>
        private static string hmac_sha256(string message, string key)
        {
            var enc = Encoding.Default;
            var baText2 = enc.GetBytes(message);
            using (var hmac = new HMACSHA256(enc.GetBytes(key)))
            {
                var baHashedText = hmac.ComputeHash(baText2);
                return string.Join(string.Empty, baHashedText.ToList().Select(_ => _.ToString("x2")).ToArray());
            }
        }

        public string Get(string url)
        {
            return Get(url, false, null);
        }

        /// <summary>
        /// The time string goes unchanged into both X-Time and the signed message. When auth is
        /// false, no headers are added and time is ignored.
        /// </summary>
        public string Get(string url, bool auth, string time)
        {
            using (var client = new WebClient())
            {
                if (auth)
                {
                    var nonce = Guid.NewGuid().ToString();
                    var signature = getSignature(apiSecret, apiKey, time, nonce, orgId, "GET",
                        getPath(url), getQuery(url), null);
                    client.Headers.Add("X-Time", time);
                    client.Headers.Add("X-Nonce", nonce);
                    client.Headers.Add("X-Auth", apiKey + ":" + signature);
                    client.Headers.Add("X-Organization-Id", orgId);
                }

                // The signature covers only the relative path and query; urlRoot is prepended here
                // alone.
                return client.DownloadString(urlRoot + url);
            }
        }
    }
}
