/*
 * Serves a browser interface and a JSON API through Nancy routes. A login post checks credentials
 * against the configured authorization type and issues a forms-authentication cookie. Page routes
 * return a single HTML file, and api routes hand the request to a new RequestProcessor for each
 * request. The session provider that processor gets depends on the route set and on whether the
 * query carries k or u. The authorization type is read from PersistentConfig at request time, not
 * cached in the module.
 */
using System;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components.WebModels;
using CaldeRia.Entities.Settings;
using Nancy;
using Nancy.Extensions;
using Nancy.Security;
using Nancy.Authentication.Forms;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using CaldeRia.App.Shared.Application.Security;

namespace CaldeRia.Components.InterfaceProviders
{
    public class WebModule : NancyModule
    {
        public WebModule()
        {
            // This is a process-wide Nancy setting, not one for this module, so error traces stay
            // enabled for every module once this constructor has run.
            StaticConfiguration.DisableErrorTraces = false;

            // The root page has no authentication check, unlike the routes that go through
            // ProcessIndex, so the login form can be reached before signing in.
            Get["/"] = parameters => Response.AsFile("Resources/Html/WebInterface.html", "application/xhtml+xml");

            Post["/"] = parameters =>
            {
                string username = Request.Form["username"];
                string password = Request.Form["password"];

                // These defaults mean any mode or credential that matches nothing below ends in
                // the failure redirect, for example ~/?status=failure.
                UserAuthResult result = UserAuthResult.Failure;
                Guid identifier = Guid.Empty;

                if (PersistentConfig<ConfigData>.Data.InterfaceSettings.GetAuthorizationType() == RpcAuthenticationType.Database)
                {
                    // In database mode the credentials are checked by the session provider, and on
                    // success the identifier is mapped from that provider's user id.
                    DatabaseSessionProvider sessions = new DatabaseSessionProvider(false);
                    result = sessions.AuthenticateUser(username, password);
                    
                    if (result == UserAuthResult.Success)
                    {
                        identifier = WebUserMapper.GetIdentifier(sessions.GetUID());            
                    }
                }
                else if (PersistentConfig<ConfigData>.Data.InterfaceSettings.GetAuthorizationType() == RpcAuthenticationType.PasswordOnly
                && (username == PersistentConfig<ConfigData>.Data.InterfaceSettings.WebUsername
                     && password == GARVARO.Infrastructure.Crypto.SimpleAES.Decrypt(PersistentConfig<ConfigData>.Data.InterfaceSettings.WebPassword))
                    || PersistentConfig<ConfigData>.Data.InterfaceSettings.GetAuthorizationType() ==  RpcAuthenticationType.None)
                {
                    result = UserAuthResult.Success;
                    identifier = WebUserMapper.GetIdentifier(0);
                }

                // Every attempt is logged, successful or not, with the submitted username, the
                // result and the remote address.
                Logger.LogMessage("[LOGIN] " + username + " " + result + ", " + Request.UserHostAddress);

                if (result == UserAuthResult.Success)
                {
                    // Passing null gives no expiry for the cookie, and /monitor is the fallback
                    // target after login.
                    return this.LoginAndRedirect(identifier, null, "/monitor");
                }

                // The status query value is the lower-cased enum name, so a rejected login
                // produces ?status=failure.
                return Context.GetRedirect("~/?status=" + result.ToString().ToLower());
            };

            Get["/logout"] = _ => this.LogoutAndRedirect("/");

            Get["/api/get_user"] = _ => GetWebProcessor().GetUser();

            Get["/api/get_notifications"] = _ => GetWebProcessor().GetNotifications();

            Post["/api/get_notifications"] = _ => GetWebProcessor().PostNotifications();

            Get["/api/get_summary"] = _ => GetWebProcessor().GetSummary();

            Get["/api/get_miners"] = _ => GetWebProcessor().GetMiners();

            Get["/api/get_miner"] = parameters => GetWebProcessor().GetMiner(parameters);

            Post["/api/get_miner"] = parameters => GetWebProcessor().PostMiner(parameters);

            Get["/api/get_miner_detail"] = parameters => GetWebProcessor().GetMinerDetail(parameters);

            Get["/api/get_miner_pools"] = parameters => GetWebProcessor().GetMinerPools(parameters);

            Get["/api/get_miner_pool"] = parameters => GetWebProcessor().GetMinerPool(parameters);

            Post["/api/get_miner_pool"] = parameters => GetWebProcessor().PostMinerPool(parameters);

            Get["/api/get_single_pool_list"] = parameters => GetWebProcessor().GetSinglePoolList();

            Get["/api/get_single_pool"] = parameters => GetWebProcessor().GetSinglePool(parameters);

            // Posting to the list path creates a pool from the JSON body. GetBody passes null to
            // the processor when the body is empty.
            Post["/api/get_single_pool_list"] = parameters => GetWebProcessor().PostSinglePool(parameters, this.GetBody<SinglePoolModelProvider>());

            Delete["/api/get_single_pool"] = parameters => GetWebProcessor().DeleteSinglePool(parameters);

            Get["/api/get_coins"] = parameters => GetWebProcessor().GetCoins();

            // GET on the stop path answers 501. The action itself is reached by POST and cancelled
            // by DELETE further down.
            Get["/api/set_miner_stop"] = parameters => HttpStatusCode.NotImplemented;

            Get["/api/get_user"] = _ => GetApiProcessor().GetUser();

            Get["/api/get_notifications"] = _ => GetApiProcessor().GetNotifications();

            // This path has no web registration, but it still goes through GetApiProcessor, so a
            // request without k or u falls back to the web session.
            Post["/api/set_notifications"] = parameters => GetApiProcessor().SetNotifications(parameters);

            Post["/api/get_notifications"] = _ => GetApiProcessor().PostNotifications();

            Get["/api/get_summary"] = _ => GetApiProcessor().GetSummary();

            Get["/api/get_miners"] = _ => GetApiProcessor().GetMiners();

            Get["/api/get_miner"] = parameters => GetApiProcessor().GetMiner(parameters);

            Post["/api/get_miner"] = parameters => GetApiProcessor().PostMiner(parameters);

            Get["/api/get_miner_detail"] = parameters => GetApiProcessor().GetMinerDetail(parameters);

            Get["/api/get_miner_pools"] = parameters => GetApiProcessor().GetMinerPools(parameters);

            Get["/api/get_miner_pool"] = parameters => GetApiProcessor().GetMinerPool(parameters);

            Post["/api/get_miner_pool"] = parameters => GetApiProcessor().PostMinerPool(parameters);

            Get["/api/get_single_pool_list"] = parameters => GetApiProcessor().GetSinglePoolList();

            Get["/api/get_single_pool"] = parameters => GetApiProcessor().GetSinglePool(parameters);

            Post["/api/get_single_pool_list"] = parameters => GetApiProcessor().PostSinglePool(parameters, this.GetBody<SinglePoolModelProvider>());

            Delete["/api/get_single_pool"] = parameters => GetApiProcessor().DeleteSinglePool(parameters);

            Post["/api/set_miner_stop"] = parameters => GetApiProcessor().SetMinerStop(parameters);

            Delete["/api/set_miner_stop"] = parameters => GetApiProcessor().CancelMinerStop(parameters);

            Post["/api/set_miner_restart"] = parameters => GetApiProcessor().SetMinerRestart(parameters);

            Get["/api/get_managed_templates"] = _ => GetApiProcessor().GetManagedTemplates();

            Get["/api/redeploy_miner"] = parameters => GetApiProcessor().RedeployMiner(parameters);

            Get["/api/deploy_miner"] = parameters => GetApiProcessor().DeployMiner(parameters);

            // Checking a deployment has no handler and always answers 501.
            Get["/api/check_deploy_miner"] = parameters => HttpStatusCode.NotImplemented;

            // Each of these paths returns the same HTML as the root, but only after the
            // authentication step in ProcessIndex.
            Get["/monitor"] = _ => ProcessIndex();

            Get["/miners"] = _ => ProcessIndex();

            Get["/pools"] = _ => ProcessIndex();

            Get["/coins"] = _ => ProcessIndex();

            Get["/notifications"] = _ => ProcessIndex();
        }

        /// <summary>
        /// Reads the body as text and deserializes it with Json.NET. An absent or empty body yields
        /// null instead of an exception, while malformed JSON still throws from the deserializer.
        /// </summary>
        private T GetBody<T>() where T : class
        {
            object _result = null;
            string body = Request?.Body?.AsString();
            if (!string.IsNullOrEmpty(body))
            {
                _result = JsonConvert.DeserializeObject<T>(body);
            }

            return _result as T;
        }

        private object ProcessIndex()
        {
            // The authentication requirement is applied only when the configured type is anything
            // other than None.
            if (PersistentConfig<ConfigData>.Data.InterfaceSettings.GetAuthorizationType() != RpcAuthenticationType.None)
            {
                this.RequiresAuthentication();
            }

            return Response.AsFile("Resources/Html/WebInterface.html", "application/xhtml+xml");
        }

        private RequestProcessor GetWebProcessor()
        {
            // A new processor is built for each call, with a session taken from the current Nancy
            // context. The trailing true is the only argument that differs from the API processor,
            // which passes false.
            return new RequestProcessor(Response, Request, new WebSessionProvider(Context), true);
        }

        private RequestProcessor GetApiProcessor()
        {
            // The API routes are registered after the web ones of the same path and replace them,
            // so a request without the API's key or user is the web page's own and keeps its session.
            if (!Request.Query.k.HasValue && !Request.Query.u.HasValue)
            {
                return GetWebProcessor();
            }

            // Either k or u alone is enough to select the API session provider. That provider is
            // built from the request itself rather than from the context.
            return new RequestProcessor(Response, Request, new ApiSessionProvider(Request), false);
        }
    }
}
