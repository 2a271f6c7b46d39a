// Stand-in for the ToastNotifications package (not served here): the Notifier, which shows toasts
// as small windows placed by its position provider, each closed when its lifetime is over, the
// oldest closed first when more than the maximum count would be open.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications.Core;

namespace ToastNotifications
{
    /// <summary>
    /// Unlike the ToastNotifications package's Notifier, this stub is not IDisposable, and it shows
    /// each toast as a window of its own rather than in one shared notifications window.
    /// </summary>
    public class Notifier
    {
        private const double Gap = 4;

        private readonly NotifierConfiguration _configuration = new NotifierConfiguration();
        private readonly List<ToastWindow> _toasts = new List<ToastWindow>(); // oldest first

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            if (configureAction == null)
                throw new ArgumentNullException(nameof(configureAction));
            configureAction(_configuration);
        }

        internal void Show(string message, MessageOptions options, ToastKind kind)
        {
            Dispatcher dispatcher = _configuration.Dispatcher ?? Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
            if (dispatcher.CheckAccess())
                ShowNow(message, options ?? new MessageOptions(), kind);
            else
                dispatcher.BeginInvoke(new Action(() => ShowNow(message, options ?? new MessageOptions(), kind)));
        }

        private void ShowNow(string message, MessageOptions options, ToastKind kind)
        {
            var lifetime = _configuration.LifetimeSupervisor;
            while (_toasts.Count >= lifetime.MaximumCount)
            {
                ToastWindow oldest = _toasts[0];
                _toasts.RemoveAt(0);
                oldest.CloseToast();
            }

            var toast = new ToastWindow(message ?? "", kind, options, _configuration.DisplayOptions.Width, lifetime.NotificationLifetime);
            Window parent = _configuration.PositionProvider?.ParentWindow;
            if (parent != null && parent.IsVisible && parent.Dispatcher == toast.Dispatcher)
                toast.Owner = parent;
            toast.Closed += (s, e) =>
            {
                _toasts.Remove(toast);
                Arrange();
            };
            toast.SizeChanged += (s, e) => Arrange();

            _toasts.Add(toast);
            Arrange();
            toast.Show();
        }

        // The newest toast goes to the provider's spot, the older ones stack upwards from it.
        private void Arrange()
        {
            double rise = 0;
            for (int i = _toasts.Count - 1; i >= 0; i--)
            {
                ToastWindow toast = _toasts[i];
                Size size = toast.GetSize();
                Point spot = GetPosition(size);
                toast.Left = spot.X;
                toast.Top = spot.Y - rise;
                rise += size.Height + Gap;
            }
        }

        private Point GetPosition(Size size)
        {
            if (_configuration.PositionProvider != null)
                return _configuration.PositionProvider.GetPosition(size.Width, size.Height);

            Rect area = SystemParameters.WorkArea;
            return new Point(area.Right - size.Width - 10, area.Bottom - size.Height - 10);
        }
    }
}
