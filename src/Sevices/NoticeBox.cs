/*
 * Two notification helpers. AutoClosingMessageBox puts up a dialog host and a standard message box
 * and starts a one-shot timer. NotificationDialogService forwards show and clear requests to
 * NotifyBox behind the INotificationDialogService interface.
 */
using SelsaVel.Dialogs;
using SelsaVel.IServices;
using MaterialDesignThemes.Wpf;
using System;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace SelsaVel.Sevices
{
    public partial class AutoClosingMessageBox
    {
        System.Threading.Timer _timeoutTimer;
        string _caption;
        /// <summary>
        /// Win32 close-window message code; the imports below find a top-level window by class or
        /// title and send it a message.
        /// </summary>
        const int WM_CLOSE = 0x0010;

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam);

        AutoClosingMessageBox(string text, string caption, int timeout)
        {
            TextBlock txtblock = new TextBlock
            {
                Text = "Dynamic Dialog!",
                Margin = new Thickness(20)
            };
            _caption = caption;
            // Fires OnTimerElapsed once after timeout milliseconds; the Infinite period stops it
            // repeating.
            _timeoutTimer = new System.Threading.Timer(OnTimerElapsed,
                null, timeout, System.Threading.Timeout.Infinite);
            DialogHost.Show(txtblock);
            // MessageBox.Show blocks until the user closes the box, so the constructor, and with
            // it Show, returns only then.
            MessageBox.Show(text, caption);
        }

        public static void Show(string text, string caption, int timeout)
        {
            // The constructor is private, so this is the only way in; the new instance is not kept
            // anywhere.
            new AutoClosingMessageBox(text, caption, timeout);
        }
    }
    public class NotificationDialogService : INotificationDialogService
    {
        /// <summary>
        /// Shows notification window with custom content.
        /// </summary>
        /// <param name="content">The content.</param>
        public void ShowNotificationWindow(object content)
        {
            NotifyBox.Show(content);
        }

        /// <summary>
        /// Shows notification window with custom content and with custom configuration.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="configuration">The window configuration.</param>
        public void ShowNotificationWindow(object content, Auxiliary.Configuration.NotificationConfiguration configuration)
        {
            NotifyBox.Show(content, configuration);
        }

        /// <summary>
        /// Clears all notifications
        /// </summary>
        public void ClearNotifications()
        {
            NotifyBox.ClearNotifications();
        }
    }
}
