// Stand-in for Nancy.Authentication.Forms (not served): cookie sign-in for Nancy 1.1.0, the members the desktop web host calls.
using System;
using System.Linq;
using Nancy.Bootstrapper;
using Nancy.Cookies;
using Nancy.Cryptography;
using Nancy.Extensions;
using Nancy.Helpers;
using Nancy.Security;

namespace Nancy.Authentication.Forms
{
    /// <summary>
    /// Maps the identifier kept in the sign-in cookie back to a user.
    /// </summary>
    public interface IUserMapper
    {
        IUserIdentity GetUserFromIdentifier(Guid identifier, NancyContext context);
    }

    public class FormsAuthenticationConfiguration
    {
        public FormsAuthenticationConfiguration()
        {
            CryptographyConfiguration = CryptographyConfiguration.Default;
        }

        public CryptographyConfiguration CryptographyConfiguration { get; set; }

        /// <summary>Where a request that needs a signed-in user is sent; "~/" is the site root.</summary>
        public string RedirectUrl { get; set; }

        public IUserMapper UserMapper { get; set; }
    }

    public static class FormsAuthentication
    {
        public const string CookieName = "_ncfa";

        static FormsAuthenticationConfiguration current;

        /// <summary>
        /// Before each request the cookie's user becomes the context's user; a request refused for
        /// want of one (401) is sent to the configured page with the address it asked for.
        /// </summary>
        public static void Enable(IPipelines pipelines, FormsAuthenticationConfiguration configuration)
        {
            if (pipelines == null)
                throw new ArgumentNullException("pipelines");
            if (configuration == null || configuration.UserMapper == null || configuration.CryptographyConfiguration == null)
                throw new ArgumentException("configuration");

            current = configuration;

            pipelines.BeforeRequest.AddItemToStartOfPipeline(context =>
            {
                Guid identifier = ReadIdentifier(context, configuration);
                if (identifier != Guid.Empty)
                    context.CurrentUser = configuration.UserMapper.GetUserFromIdentifier(identifier, context);
                return null;
            });

            pipelines.AfterRequest.AddItemToEndOfPipeline(context =>
            {
                if (context.Response == null || context.Response.StatusCode != HttpStatusCode.Unauthorized || string.IsNullOrEmpty(configuration.RedirectUrl))
                    return;
                string target = context.ToFullPath(configuration.RedirectUrl);
                string returnUrl = context.Request.Path + context.Request.Url.Query;
                target += (target.Contains("?") ? "&" : "?") + "returnUrl=" + HttpUtility.UrlEncode(returnUrl);
                context.Response = context.GetRedirect(target);
            });
        }

        /// <summary>Redirect that carries the sign-in cookie for the user.</summary>
        public static Response UserLoggedInRedirectResponse(NancyContext context, Guid userIdentifier, DateTime? cookieExpiry, string fallbackRedirectUrl)
        {
            string target = fallbackRedirectUrl ?? "/";
            string returnUrl = context.Request.Query["returnUrl"];
            if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/") && !returnUrl.StartsWith("//"))
                target = returnUrl;

            Response response = context.GetRedirect(target);
            response.WithCookie(BuildCookie(userIdentifier, cookieExpiry, Configuration()));
            return response;
        }

        /// <summary>Redirect that removes the sign-in cookie.</summary>
        public static Response LogOutAndRedirectResponse(NancyContext context, string redirectUrl)
        {
            Response response = context.GetRedirect(redirectUrl);
            response.WithCookie(new NancyCookie(CookieName, string.Empty, true) { Expires = DateTime.Now.AddDays(-1) });
            return response;
        }

        static FormsAuthenticationConfiguration Configuration()
        {
            if (current == null)
                throw new InvalidOperationException("Forms authentication is not enabled.");
            return current;
        }

        // Cookie value: base64 HMAC of the encrypted text, then the encrypted text of the identifier.
        static NancyCookie BuildCookie(Guid identifier, DateTime? expiry, FormsAuthenticationConfiguration configuration)
        {
            CryptographyConfiguration crypto = configuration.CryptographyConfiguration;
            string encrypted = crypto.EncryptionProvider.Encrypt(identifier.ToString());
            string hmac = Convert.ToBase64String(crypto.HmacProvider.GenerateHmac(encrypted));
            NancyCookie cookie = new NancyCookie(CookieName, hmac + encrypted, true);
            if (expiry.HasValue)
                cookie.Expires = expiry.Value;
            return cookie;
        }

        static Guid ReadIdentifier(NancyContext context, FormsAuthenticationConfiguration configuration)
        {
            string value;
            if (!context.Request.Cookies.TryGetValue(CookieName, out value) || string.IsNullOrEmpty(value))
                return Guid.Empty;

            value = HttpUtility.UrlDecode(value);
            CryptographyConfiguration crypto = configuration.CryptographyConfiguration;
            int hmacLength = Base64Length(crypto.HmacProvider.HmacLength);
            if (value.Length <= hmacLength)
                return Guid.Empty;

            string hmacText = value.Substring(0, hmacLength);
            string encrypted = value.Substring(hmacLength);
            byte[] expected = crypto.HmacProvider.GenerateHmac(encrypted);
            byte[] given;
            try
            {
                given = Convert.FromBase64String(hmacText);
            }
            catch (FormatException)
            {
                return Guid.Empty;
            }
            if (!HmacComparer.Compare(expected, given, crypto.HmacProvider.HmacLength))
                return Guid.Empty;

            Guid identifier;
            string decrypted = crypto.EncryptionProvider.Decrypt(encrypted);
            return Guid.TryParse(decrypted, out identifier) ? identifier : Guid.Empty;
        }

        static int Base64Length(int bytes)
        {
            return (bytes + 2) / 3 * 4;
        }
    }

    public static class ModuleExtensions
    {
        public static Response LoginAndRedirect(this INancyModule module, Guid userIdentifier, DateTime? cookieExpiry = null, string fallbackRedirectUrl = "/")
        {
            return FormsAuthentication.UserLoggedInRedirectResponse(module.Context, userIdentifier, cookieExpiry, fallbackRedirectUrl);
        }

        public static Response LogoutAndRedirect(this INancyModule module, string redirectUrl)
        {
            return FormsAuthentication.LogOutAndRedirectResponse(module.Context, redirectUrl);
        }
    }
}
