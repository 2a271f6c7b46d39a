// Stand-in for MaterialDesignThemes.Wpf's PackIcon (package not served here): draws a simple outline
// of its Kind in its Foreground, 16 x 16 unless sized otherwise.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WpfPackages;

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        Close,
        Magnify,
        Microphone
    }

    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
            nameof(Kind), typeof(PackIconKind), typeof(PackIcon),
            new FrameworkPropertyMetadata(PackIconKind.Close, FrameworkPropertyMetadataOptions.AffectsRender));

        private static readonly Geometry Close = IconDrawing.Parse("M6,6 L18,18 M18,6 L6,18");
        private static readonly Geometry Magnify = IconDrawing.Parse("M4,10 A6,6 0 1 1 16,10 A6,6 0 1 1 4,10 Z M14.5,14.5 L20,20");
        private static readonly Geometry Microphone = IconDrawing.Parse(
            "M9,6 A3,3 0 0 1 15,6 L15,11 A3,3 0 0 1 9,11 Z M6,11 A6,6 0 0 0 18,11 M12,17 L12,21 M8,21 L16,21");

        static PackIcon()
        {
            ForegroundProperty.OverrideMetadata(typeof(PackIcon),
                new FrameworkPropertyMetadata(FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }

        protected override Size MeasureOverride(Size constraint) => new Size(16, 16);

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The shape is stroked as a thin outline in this stub, while MaterialDesignThemes'
            // PackIcon fills the Material Design path of its Kind with Foreground.
            IconDrawing.Render(drawingContext, RenderSize, GetShape(Kind), false, Foreground);
        }

        private static Geometry GetShape(PackIconKind kind)
        {
            switch (kind)
            {
                case PackIconKind.Close: return Close;
                case PackIconKind.Magnify: return Magnify;
                case PackIconKind.Microphone: return Microphone;
                default: return null;
            }
        }
    }
}
