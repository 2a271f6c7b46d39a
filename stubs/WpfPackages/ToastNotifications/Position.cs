// Stand-in for the ToastNotifications package (not served here): placing toasts relative to a window.
using System.Windows;
using ToastNotifications.Core;

namespace ToastNotifications.Position
{
    public enum Corner
    {
        BottomRight
    }

    public class WindowPositionProvider : IPositionProvider
    {
        // The offsets count inward from the corner of the parent window. SelsaVel computes them from
        // Window.Width/Height, which are NaN when not set in XAML: those count as 0.
        public WindowPositionProvider(Window parentWindow, Corner corner, double offsetX, double offsetY)
        {
            ParentWindow = parentWindow;
            Corner = corner;
            OffsetX = double.IsNaN(offsetX) ? 0 : offsetX;
            OffsetY = double.IsNaN(offsetY) ? 0 : offsetY;
        }

        public Window ParentWindow { get; }

        public Corner Corner { get; }

        public double OffsetX { get; }

        public double OffsetY { get; }

        // BottomRight, the only corner: the toast's right and bottom edges sit OffsetX and OffsetY in
        // from the parent's.
        public Point GetPosition(double actualPopupWidth, double actualPopupHeight)
        {
            Rect area = GetParentArea();
            return new Point(area.Right - OffsetX - actualPopupWidth, area.Bottom - OffsetY - actualPopupHeight);
        }

        // A maximised window's Left/Top still hold its restored place, so its area is taken as the
        // screen's work area; so is a parent that is not (or no longer) shown.
        private Rect GetParentArea()
        {
            Window parent = ParentWindow;
            if (parent == null || !parent.IsVisible || parent.WindowState == WindowState.Maximized)
                return SystemParameters.WorkArea;
            return new Rect(parent.Left, parent.Top, parent.ActualWidth, parent.ActualHeight);
        }
    }
}
