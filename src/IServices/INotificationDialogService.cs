using SelsaVel.Auxiliary.Configuration;

namespace SelsaVel.IServices
{
    /// <summary>
    /// Shows notifications in small windows of their own.
    /// </summary>
    public interface INotificationDialogService
    {
        void ShowNotificationWindow(object content);

        void ShowNotificationWindow(object content, NotificationConfiguration configuration);

        void ClearNotifications();
    }
}
