// Stand-in for the ToastNotifications package (not served here): the configuration a Notifier is
// built with, and the options of one message.
using System;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications.Lifetime;

namespace ToastNotifications.Core
{
    public class NotifierConfiguration
    {
        // Where toasts go; when unset, the bottom right of the primary screen's work area.
        public IPositionProvider PositionProvider { get; set; }

        public DisplayOptions DisplayOptions { get; } = new DisplayOptions();

        public INotificationsLifetimeSupervisor LifetimeSupervisor { get; set; } =
            new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(5), MaximumNotificationCount.FromCount(5));

        // The thread toasts are shown on; when unset, the application's.
        public Dispatcher Dispatcher { get; set; }
    }

    public class DisplayOptions
    {
        public double Width { get; set; } = 300;
    }

    public interface IPositionProvider
    {
        Window ParentWindow { get; }

        // Top-left corner, in screen units, for a toast of the given size.
        Point GetPosition(double actualPopupWidth, double actualPopupHeight);
    }

    public class MessageOptions
    {
        public double? FontSize { get; set; }

        // Stop the toast's clock while the mouse is on it...
        public bool FreezeOnMouseEnter { get; set; }

        // ...and start it again when the mouse leaves.
        public bool UnfreezeOnMouseLeave { get; set; }
    }
}
