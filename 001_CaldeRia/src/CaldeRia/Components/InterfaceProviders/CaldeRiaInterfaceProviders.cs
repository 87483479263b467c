/*
 * Sets up the embedded Nancy web interface: startup wiring of forms authentication, per-request
 * CORS headers, static script serving and the favicon, plus how requests are tied to user groups.
 * The bootstrapper resolves an IUserMapper from the container and hands it to forms
 * authentication, which later turns each cookie identifier back into a user. WebUserMapper turns
 * user ids into Guid identifiers and back. WebSessionProvider reads the current request's identity
 * and checks its group against the user-group manager. While WebAuthentication is off, every
 * session counts as valid and maps to group 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Nancy;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CollectionManagers;

namespace CaldeRia.Components.InterfaceProviders
{
    #region Web Interface
    public sealed class WebModuleBootstrapper : Nancy.DefaultNancyBootstrapper
    {

        byte[] favIcon;

        public WebModuleBootstrapper()
            : base()
        {
        }

        protected override void ApplicationStartup(Nancy.TinyIoc.TinyIoCContainer container, Nancy.Bootstrapper.IPipelines pipelines)
        {
            base.ApplicationStartup(container, pipelines);

            // Enable forms authentification for web server
            {
                // The salt byte is the sum of the machine name's character codes mod 256; for a
                // name "AB" that is (65 + 66) % 256 = 131.
                int s = 0;
                foreach (char c in Environment.MachineName)
                    s += Convert.ToInt32(c);
                byte salt = Convert.ToByte(s % 256);
                // The passphrase starts with 32 random bytes made fresh at each startup, so auth
                // cookies issued by an earlier process cannot be decrypted after a restart and
                // users must sign in again.
                string pass = Convert.ToBase64String(new Nancy.Cryptography.RandomKeyGenerator().GetBytes(32)) + Environment.MachineName;

                // Encryption and HMAC keys are both derived from the same passphrase and salt with
                // 10000 iterations.
                var cryptCfg = new Nancy.Cryptography.CryptographyConfiguration(
                    new Nancy.Cryptography.RijndaelEncryptionProvider(new Nancy.Cryptography.PassphraseKeyGenerator(pass, new byte[] { (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, salt }, 10000)),
                    new Nancy.Cryptography.DefaultHmacProvider(new Nancy.Cryptography.PassphraseKeyGenerator(pass, new byte[] { (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, (byte)0, salt }, 10000)));

                var formsAuthConfiguration = new Nancy.Authentication.Forms.FormsAuthenticationConfiguration()
                {
                    CryptographyConfiguration = cryptCfg,
                    RedirectUrl = "~/",
                    UserMapper = container.Resolve<Nancy.Authentication.Forms.IUserMapper>(),
                };

                Nancy.Authentication.Forms.FormsAuthentication.Enable(pipelines, formsAuthConfiguration);
            }


        }

        protected override void RequestStartup(Nancy.TinyIoc.TinyIoCContainer container, Nancy.Bootstrapper.IPipelines pipelines, Nancy.NancyContext context)
        {
            // RequestStartup runs for every request, so the EnableCors setting is re-read each
            // time and a change applies without restarting.
            if (GARVARO.Infrastructure.PersistentConfig<ConfigData>.Data.InterfaceSettings.EnableCors == true)
            {
                // disable cross domain check
                pipelines.AfterRequest.AddItemToEndOfPipeline((ctx) =>
                {
                    ctx.Response.WithHeader("Access-Control-Allow-Origin", "*")
                                .WithHeader("Access-Control-Allow-Methods", "POST,GET")
                              .WithHeader("Access-Control-Allow-Headers", "Accept, Origin, Content-type");
                });
            }
        }



        protected override void ConfigureConventions(Nancy.Conventions.NancyConventions nancyConventions)
        {
            // Requests under "Resources/javascripts" are served from the folder
            // "Resources/Javascripts"; the path and folder names differ only in case.
            nancyConventions.StaticContentsConventions.Add(Nancy.Conventions.StaticContentConventionBuilder.AddDirectory("Resources/javascripts", "Resources/Javascripts"));

            base.ConfigureConventions(nancyConventions);
        }

        protected override Nancy.Bootstrapper.NancyInternalConfiguration InternalConfiguration
        {
            get
            {
                return Nancy.Bootstrapper.NancyInternalConfiguration.WithOverrides(x =>
                {
                    // Replaces Nancy's default resource assembly provider with the type of this
                    // name.
                    x.ResourceAssemblyProvider = typeof(ResourceAssemblyProvider);
                });
            }
        }

        protected override byte[] FavIcon
        {
            get
            {
                // The icon is converted on first access only; later accesses return the cached
                // array.
                if (this.favIcon == null)
                {
                    this.favIcon = this.GetFavIcon();
                }

                return this.favIcon;
            }
        }

        private byte[] GetFavIcon()
        {
            System.Drawing.Icon icon = LocalizedResources.LoadIcon02();
            return GARVARO.Infrastructure.GUI.ImageHelper.IconToByteArray(icon);
        }
    }


    public class WebSessionProvider : SessionProviderBase
    {
        Nancy.NancyContext Context;
        public WebSessionProvider(Nancy.NancyContext context)
        {
            this.Context = context;
        }
        public bool IsValidSession()
        {
            // With web authentication off, no identity is required.
            if (GARVARO.Infrastructure.PersistentConfig<ConfigData>.Data.InterfaceSettings.WebAuthentication == false)
                return true;

            // A valid session needs a WebUserIdentity whose group id is non-negative and still
            // resolves through the user-group manager, so a group deleted after sign-in ends the
            // session.
            if (Context != null && Context.CurrentUser is WebUserIdentity && ((Context.CurrentUser as WebUserIdentity).UserGroupId >= 0))
                if (GARVARO.Infrastructure.ObjectContainer.Get<IUserGroupCM>().GetById((Context.CurrentUser as WebUserIdentity).UserGroupId) != null)
                     return true;

            return false;
        }
        int GetSessionUserGroupId()
        {
            if (GARVARO.Infrastructure.PersistentConfig<ConfigData>.Data.InterfaceSettings.WebAuthentication == false)
                return 0;

            if (Context != null && Context.CurrentUser is WebUserIdentity)
                return (Context.CurrentUser as WebUserIdentity).UserGroupId;

            // -1 marks a request with no WebUserIdentity.
            return -1;
        }

        public UserGroup GetSessionUserGroup()
        {
            int groupId = GetSessionUserGroupId();
            // Whatever GetById returns for -1 is passed straight back to the caller.
            return GARVARO.Infrastructure.ObjectContainer.Get<IUserGroupCM>().GetById(groupId);
        }

     
    }

    public class WebUser
    {
        public WebUser()
        {
        }
        public int UserId { get; set; }
    }

    public class WebUserMapper : Nancy.Authentication.Forms.IUserMapper
    {
        /// <summary>
        /// The offset is 2^20. Guid.Empty decodes to -1048576 instead of 0, so an empty identifier
        /// is never read as the id-0 interface user.
        /// </summary>
        const int GuidOffset = 1048576;

        public WebUserMapper()
        { }

        public Nancy.Security.IUserIdentity GetUserFromIdentifier(Guid identifier, Nancy.NancyContext context)
        {
            WebUserIdentity webUser = null;
            int userId = GetUserId(identifier);
            // Id 0 is the interface's own user (password only, or no sign-in): the administrators' group.
            if (userId == 0)
            {
                return new WebUserIdentity { UserName = GARVARO.Infrastructure.PersistentConfig<ConfigData>.Data.InterfaceSettings.WebUsername, UserId = 0, UserGroupId = 0 };
            }
            // The account and then its group are looked up in the saved security settings; if
            // either is missing, the method returns null.
            UserAccount user = GARVARO.Infrastructure.PersistentConfig<ConfigData>.Data.SecuritySettings.UserAccountList.Find(s => s.ID == userId);
            if (user != null)
            {
                UserGroup group = GARVARO.Infrastructure.PersistentConfig<ConfigData>.Data.SecuritySettings.UserGroupList.Find(s=>user.UserGroupID==s.ID);

                if (group != null)
                {
                    webUser = new WebUserIdentity();
                    webUser.UserName = user.Username;
                    webUser.UserId = user.ID;
                    webUser.UserGroupId = group.ID;
                }

            }

            return webUser;
        }


        public static Guid GetIdentifier(UserAccount user)
        {
            if (user == null)
                return Guid.Empty;

            return GetIdentifier(user.ID);
        }

        public static Guid GetIdentifier(int userId)
        {
            // Example: user id 5 becomes 1048581, which goes into the Guid's first four bytes; all
            // other bytes are zero.
            var result = Int2Guid(userId + GuidOffset);
            return result;
        }

        public static int GetUserId(Guid identifier)
        {
            var result = Guid2Int(identifier) - GuidOffset;
            return result;
        }

        static Guid Int2Guid(int value)
        {
            byte[] bytes = new byte[16];
            // Only bytes 0–3 carry data. Guid2Int reads the same four bytes with BitConverter on
            // the same machine, so the round trip gives back the original id.
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        static int Guid2Int(Guid value)
        {
            return BitConverter.ToInt32(value.ToByteArray(), 0);
        }
    }
    #endregion
}
