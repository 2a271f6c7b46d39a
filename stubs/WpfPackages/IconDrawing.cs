// Stand-in for the icon artwork of the MaterialDesignThemes.Wpf and FontAwesome.WPF packages (not
// served here): both draw their icons through this helper, as simple outlines in a 24 x 24 box.
using System;
using System.Windows;
using System.Windows.Media;

namespace WpfPackages
{
    internal static class IconDrawing
    {
        public const double BoxSize = 24;

        private static readonly Geometry Box = Freeze(new RectangleGeometry(new Rect(0, 0, BoxSize, BoxSize)));

        // Outlines are stroked, shapes marked as filled are painted; the transparent box keeps the
        // icon's frame so that it scales as a whole.
        public static Drawing Create(Geometry shape, bool filled, Brush brush)
        {
            var group = new DrawingGroup();
            group.Children.Add(new GeometryDrawing(Brushes.Transparent, null, Box));
            if (shape != null)
            {
                group.Children.Add(filled
                    ? new GeometryDrawing(brush, null, shape)
                    : new GeometryDrawing(null, CreatePen(brush), shape));
            }
            if (brush == null || brush.IsFrozen)
                group.Freeze();
            return group;
        }

        public static ImageSource CreateImage(Geometry shape, bool filled, Brush brush)
        {
            var image = new DrawingImage(Create(shape, filled, brush));
            if (image.CanFreeze)
                image.Freeze();
            return image;
        }

        // Draws the icon as large as fits in the given size, centred.
        public static void Render(DrawingContext dc, Size size, Geometry shape, bool filled, Brush brush)
        {
            double scale = Math.Min(size.Width, size.Height) / BoxSize;
            if (scale <= 0 || double.IsNaN(scale) || double.IsInfinity(scale))
                return;
            dc.PushTransform(new TranslateTransform((size.Width - BoxSize * scale) / 2, (size.Height - BoxSize * scale) / 2));
            dc.PushTransform(new ScaleTransform(scale, scale));
            dc.DrawDrawing(Create(shape, filled, brush));
            dc.Pop();
            dc.Pop();
        }

        public static Geometry Parse(string pathData) => Freeze(Geometry.Parse(pathData));

        public static Geometry Freeze(Geometry geometry)
        {
            geometry.Freeze();
            return geometry;
        }

        private static Pen CreatePen(Brush brush) => new Pen(brush, 2)
        {
            StartLineCap = PenLineCap.Round,
            EndLineCap = PenLineCap.Round,
            LineJoin = PenLineJoin.Round
        };
    }
}
