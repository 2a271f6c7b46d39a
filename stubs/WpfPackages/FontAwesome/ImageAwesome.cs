// Stand-in for FontAwesome.WPF's ImageAwesome (package not served here): an Image that shows the
// outline of its Icon and turns round continuously while Spin is true.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FontAwesome.WPF
{
    public class ImageAwesome : Image
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(FontAwesomeIcon), typeof(ImageAwesome),
            new PropertyMetadata(FontAwesomeIcon.None, (d, e) => ((ImageAwesome)d).UpdateSource()));

        public static readonly DependencyProperty SpinProperty = DependencyProperty.Register(
            nameof(Spin), typeof(bool), typeof(ImageAwesome),
            new PropertyMetadata(false, (d, e) => ((ImageAwesome)d).UpdateSpin()));

        /// <summary>
        /// The icon is always painted in this fixed dark grey in this stub, while FontAwesome.WPF's
        /// ImageAwesome takes its colour from a Foreground property, black by default.
        /// </summary>
        private static readonly Brush IconBrush = CreateIconBrush();

        private readonly RotateTransform _rotation = new RotateTransform();

        public ImageAwesome()
        {
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = _rotation;
            UpdateSource();
        }

        public FontAwesomeIcon Icon
        {
            get => (FontAwesomeIcon)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public bool Spin
        {
            get => (bool)GetValue(SpinProperty);
            set => SetValue(SpinProperty, value);
        }

        private void UpdateSource() => Source = FontAwesomeShapes.CreateImage(Icon, IconBrush);

        private void UpdateSpin()
        {
            if (Spin)
            {
                var turn = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever };
                _rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
            else
            {
                _rotation.BeginAnimation(RotateTransform.AngleProperty, null);
                _rotation.Angle = 0;
            }
        }

        private static Brush CreateIconBrush()
        {
            var brush = new SolidColorBrush(Color.FromRgb(0x44, 0x44, 0x44));
            brush.Freeze();
            return brush;
        }
    }
}
