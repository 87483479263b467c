namespace CaldeRia.App.Shared.Intelligence.Notifications
{
    /// <summary>
    /// Extra settings of one notification channel, handed to the channel with a message.
    /// </summary>
    public interface INotificationProperties
    {
    }
}
