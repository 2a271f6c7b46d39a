/*
 * Builds a toast Notifier placed relative to the application's first window. Offsets are chosen by
 * the primary screen's width and by whether that window is a HomeWindow. Every call returns a new
 * Notifier with the same 400-pixel toast width, 12-second lifetime and one-toast limit; only the
 * corner offsets differ.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace SelsaVel.Sevices
{
    public static class NotificationService
    {
        public static Notifier notifier()
        {
            double width = SystemParameters.PrimaryScreenWidth;
            double height = SystemParameters.PrimaryScreenHeight;

            // Three width bands: above 1900, strictly between 1500 and 1900, and every other
            // width.
            if (width > 1900)
            {
                Notifier notifier = new Notifier(cfg =>
                {
                    // Windows[0] is the first window in the application's collection, so at least
                    // one window must be open; its type name, not its title, picks the offsets.
                    Type type = Application.Current.Windows[0].GetType();
                    if (type.Name == "HomeWindow")
                    {
                        // Offsets are measured from the window's bottom-right corner and derived
                        // from its own size: a 1600 by 900 HomeWindow gives offsetX 1100 and
                        // offsetY 178.
                        cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: Application.Current.Windows[0],
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: Application.Current.Windows[0].Width - 500,
                        offsetY: Application.Current.Windows[0].Height - 722);
                    }
                    else
                    {
                        cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: Application.Current.Windows[0],
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: Application.Current.Windows[0].Width - 700,
                        offsetY: Application.Current.Windows[0].Height - 722);
                    }

                    cfg.DisplayOptions.Width = 400;
                    // Toasts close after 12 seconds, and with a count of 1 a new toast replaces
                    // any one still showing.
                    cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(12), MaximumNotificationCount.FromCount(1));
                    // Uses the application's dispatcher so toasts are created on the UI thread
                    // even when the Notifier is requested from elsewhere.
                    cfg.Dispatcher = Application.Current.Dispatcher;
                });
                return notifier;
            }
            else if (width > 1500 && width < 1900)
            {
                Notifier notifier = new Notifier(cfg =>
                {
                    Type type = Application.Current.Windows[0].GetType();
                    if (type.Name == "HomeWindow")
                    {
                        // In this band a HomeWindow 1400 wide gets offsetX 600, while other
                        // windows subtract 600 and 620 instead.
                        cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: Application.Current.Windows[0],
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: Application.Current.Windows[0].Width - 800,
                        offsetY: Application.Current.Windows[0].Height - 722);
                    }
                    else
                    {
                        cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: Application.Current.Windows[0],
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: Application.Current.Windows[0].Width - 600,
                        offsetY: Application.Current.Windows[0].Height - 620);
                    }


                    cfg.DisplayOptions.Width = 400;
                    cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(12), MaximumNotificationCount.FromCount(1));
                    cfg.Dispatcher = Application.Current.Dispatcher;
                });
                return notifier;
            }
            else
            {
                Notifier notifier = new Notifier(cfg =>
                {
                    Type type = Application.Current.Windows[0].GetType();
                    if (type.Name == "HomeWindow")
                    {
                        // A HomeWindow on a narrower screen subtracts 900, so a 1280-wide window
                        // gets offsetX 380.
                        cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: Application.Current.Windows[0],
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: Application.Current.Windows[0].Width - 900,
                        offsetY: Application.Current.Windows[0].Height - 722);
                    }
                    else
                    {
                        // Other windows here use height minus 520, so a 700-high window gets
                        // offsetY 180.
                        cfg.PositionProvider = new WindowPositionProvider(
                        parentWindow: Application.Current.Windows[0],
                        corner: ToastNotifications.Position.Corner.BottomRight,
                        offsetX: Application.Current.Windows[0].Width - 500,
                        offsetY: Application.Current.Windows[0].Height - 520);
                    }

                    cfg.DisplayOptions.Width = 400;
                    cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(TimeSpan.FromSeconds(12), MaximumNotificationCount.FromCount(1));
                    cfg.Dispatcher = Application.Current.Dispatcher;
                });
                return notifier;
            }
        }
    }
}
