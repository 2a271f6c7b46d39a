/*
 * Undoes system DPI scaling for its child: once loaded, it applies the inverse of the device
 * transform, so at 150% scaling the content is laid out at 1/1.5, about 0.67.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SelsaVel.Sevices
{
    public class DpiDecorator : Decorator
    {
        public DpiDecorator()
        {
            Loaded += (s, e) =>
            {
                Matrix m = PresentationSource.FromVisual(this).CompositionTarget.TransformToDevice;
                ScaleTransform dpiTransform = new ScaleTransform(1 / m.M11, 1 / m.M22);
                if (dpiTransform.CanFreeze) dpiTransform.Freeze();
                LayoutTransform = dpiTransform;
            };
        }
    }
}
