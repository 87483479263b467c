/*
 * Holds a webhook notification's settings: method, whether to use authentication, username,
 * password and a headers string, all freely settable.
 */
namespace CaldeRia.App.Shared.Intelligence.Notifications
{
    public class WebhookNotificationProperties : INotificationProperties
    {
        #region Properties

        public string Method { get; set; }

        public bool UseAuth { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Headers { get; set; }

        #endregion Properties
    }
}
