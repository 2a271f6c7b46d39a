// Stand-in for the ToastNotifications package (not served here): one toast, a small borderless
// topmost window with the text on the colour of its kind. It closes when clicked or when its
// lifetime is over; its clock can stop while the mouse is on it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;

namespace ToastNotifications
{
    /// <summary>
    /// Each toast is its own borderless topmost window whose height follows its text. A
    /// DispatcherTimer started on Loaded closes it once its lifetime is over, and a left click
    /// closes it sooner. With FreezeOnMouseEnter the timer stops while the mouse is over the toast,
    /// and it starts again on leave only if UnfreezeOnMouseLeave is also set and the toast is still
    /// open.
    /// </summary>
    internal enum ToastKind
    {
        Error,
        Success,
        Information
    }

    internal sealed class ToastWindow : Window
    {
        private readonly DispatcherTimer _timer;
        private bool _closed;

        public ToastWindow(string message, ToastKind kind, MessageOptions options, double width, TimeSpan lifetime)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.Manual;
            SizeToContent = SizeToContent.Height;
            ShowInTaskbar = false;
            ShowActivated = false;
            Topmost = true;
            Width = width;
            Background = GetBrush(kind);
            Cursor = Cursors.Hand;
            Content = new Border
            {
                Padding = new Thickness(12, 8, 12, 8),
                Child = new TextBlock
                {
                    Text = message,
                    Foreground = Brushes.White,
                    FontSize = options.FontSize ?? 14,
                    TextWrapping = TextWrapping.Wrap
                }
            };

            _timer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = lifetime };
            _timer.Tick += (s, e) => CloseToast();
            Loaded += (s, e) => _timer.Start();
            MouseLeftButtonUp += (s, e) => CloseToast();
            MouseEnter += (s, e) =>
            {
                if (options.FreezeOnMouseEnter)
                    _timer.Stop();
            };
            MouseLeave += (s, e) =>
            {
                if (options.FreezeOnMouseEnter && options.UnfreezeOnMouseLeave && !_closed)
                    _timer.Start();
            };
        }

        public void CloseToast()
        {
            if (!_closed)
                Close();
        }

        // The shown size, or before it is shown, the size its content asks for.
        public Size GetSize()
        {
            if (ActualHeight > 0)
                return new Size(ActualWidth, ActualHeight);

            var content = (UIElement)Content;
            content.Measure(new Size(Width, double.PositiveInfinity));
            return new Size(Width, content.DesiredSize.Height);
        }

        protected override void OnClosed(EventArgs e)
        {
            _closed = true;
            _timer.Stop();
            base.OnClosed(e);
        }

        private static Brush GetBrush(ToastKind kind)
        {
            switch (kind)
            {
                case ToastKind.Error: return new SolidColorBrush(Color.FromRgb(0xD3, 0x2F, 0x2F));
                case ToastKind.Success: return new SolidColorBrush(Color.FromRgb(0x38, 0x8E, 0x3C));
                default: return new SolidColorBrush(Color.FromRgb(0x19, 0x76, 0xD2));
            }
        }
    }
}
