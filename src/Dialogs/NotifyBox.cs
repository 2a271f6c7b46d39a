/*
 * Each Show builds its own topmost window, records it in openWindows, places it once WPF has
 * measured it and starts a DispatcherTimer that closes it. ClearNotifications closes whatever is
 * still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using SelsaVel.Auxiliary.Configuration;

namespace SelsaVel.Dialogs
{
    /// <summary>
    /// A notification in a small topmost window at the bottom right of the screen, closed after its display duration.
    /// </summary>
    public static class NotifyBox
    {
        /// <summary>
        /// Windows still open; the Closed handler removes each one whether the timer, the user or
        /// ClearNotifications closed it.
        /// </summary>
        private static readonly List<Window> openWindows = new List<Window>();

        public static void Show(object content)
        {
            // With the default configuration the window closes after 5 seconds.
            Show(content, new NotificationConfiguration());
        }

        public static void Show(object content, NotificationConfiguration configuration)
        {
            Window window = new Window
            {
                Content = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Topmost = true,
                Tag = "notification"
            };
            window.Loaded += (sender, e) =>
            {
                // ActualWidth and ActualHeight are known only after layout, hence the Loaded
                // handler; e.g. a work area right edge of 1920 and a 300-wide window give Left
                // 1610.
                window.Left = SystemParameters.WorkArea.Right - window.ActualWidth - 10;
                window.Top = SystemParameters.WorkArea.Bottom - window.ActualHeight - 10;
            };
            window.Closed += (sender, e) => openWindows.Remove(window);
            DispatcherTimer timer = new DispatcherTimer { Interval = configuration.DisplayDuration };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                window.Close();
            };
            openWindows.Add(window);
            window.Show();
            timer.Start();
        }

        public static void ClearNotifications()
        {
            // Iterates a copy because each Close raises Closed, whose handler removes the window
            // from openWindows during the loop.
            foreach (Window window in openWindows.ToList())
            {
                window.Close();
            }
        }
    }
}
