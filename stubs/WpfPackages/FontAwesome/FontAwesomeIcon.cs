// Stand-in for the FontAwesome.WPF package (not served here): the icon names SelsaVel uses, and a
// simple outline for each (in a 24 x 24 box), drawn by ImageAwesome and IconSource.
using System;
using System.Windows;
using System.Windows.Media;
using WpfPackages;

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        None,
        ArrowLeft,
        RotateRight,
        SearchMinus,
        SearchPlus,
        Spinner
    }

    internal static class FontAwesomeShapes
    {
        private const string Lens = "M4,10 A6,6 0 1 1 16,10 A6,6 0 1 1 4,10 Z M14.5,14.5 L20,20";

        private static readonly Geometry ArrowLeft = IconDrawing.Parse("M20,12 L4,12 M10,6 L4,12 L10,18");
        private static readonly Geometry RotateRight = IconDrawing.Parse("M19,12 A7,7 0 1 1 12,5 M9,2 L12,5 L9,8");
        private static readonly Geometry SearchMinus = IconDrawing.Parse(Lens + " M7,10 L13,10");
        private static readonly Geometry SearchPlus = IconDrawing.Parse(Lens + " M7,10 L13,10 M10,7 L10,13");
        private static readonly Geometry Spinner = CreateSpinner();

        // Spinner is painted; every other icon is an outline.
        public static bool IsFilled(FontAwesomeIcon icon) => icon == FontAwesomeIcon.Spinner;

        public static Geometry Get(FontAwesomeIcon icon)
        {
            switch (icon)
            {
                case FontAwesomeIcon.ArrowLeft: return ArrowLeft;
                case FontAwesomeIcon.RotateRight: return RotateRight;
                case FontAwesomeIcon.SearchMinus: return SearchMinus;
                case FontAwesomeIcon.SearchPlus: return SearchPlus;
                case FontAwesomeIcon.Spinner: return Spinner;
                default: return null;
            }
        }

        public static ImageSource CreateImage(FontAwesomeIcon icon, Brush brush) =>
            IconDrawing.CreateImage(Get(icon), IsFilled(icon), brush);

        // Eight dots, the largest at the top and each one further back (anticlockwise) smaller, so the
        // ring reads as turning clockwise when ImageAwesome spins it.
        private static Geometry CreateSpinner()
        {
            var dots = new GeometryGroup();
            for (int i = 0; i < 8; i++)
            {
                double angle = i * Math.PI / 4;
                var centre = new Point(12 - 9 * Math.Sin(angle), 12 - 9 * Math.Cos(angle));
                double radius = 2.4 - i * 0.15;
                dots.Children.Add(new EllipseGeometry(centre, radius, radius));
            }
            return IconDrawing.Freeze(dots);
        }
    }
}
