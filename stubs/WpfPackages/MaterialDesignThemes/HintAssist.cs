// Stand-in for MaterialDesignThemes.Wpf's HintAssist (package not served here): the attached Hint,
// shown on a TextBox as grey placeholder text while the box is empty.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached(
            "Hint", typeof(object), typeof(HintAssist), new PropertyMetadata(null, OnHintChanged));

        public static object GetHint(DependencyObject element) => element.GetValue(HintProperty);

        public static void SetHint(DependencyObject element, object value) => element.SetValue(HintProperty, value);

        // The adorner shown on a TextBox, kept so it can be taken off the layer when the box unloads.
        private static readonly DependencyProperty AdornerProperty = DependencyProperty.RegisterAttached(
            "Adorner", typeof(HintAdorner), typeof(HintAssist), new PropertyMetadata(null));

        private static void OnHintChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a TextBox gets a hint in this stub, and it is drawn over any TextBox whatever
            // its style; in MaterialDesignThemes the Hint is shown by the Material Design
            // templates of TextBox, ComboBox, PasswordBox and other controls.
            if (!(d is TextBox textBox))
                return;

            if (e.OldValue == null)
            {
                textBox.Loaded += (s, a) => Attach(textBox);
                textBox.Unloaded += (s, a) => Detach(textBox);
                textBox.TextChanged += (s, a) => GetAdorner(textBox)?.InvalidateVisual();
            }
            if (textBox.IsLoaded)
                Attach(textBox);
            GetAdorner(textBox)?.InvalidateVisual();
        }

        private static HintAdorner GetAdorner(TextBox textBox) => (HintAdorner)textBox.GetValue(AdornerProperty);

        private static void Attach(TextBox textBox)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBox);
            if (layer == null || GetAdorner(textBox) != null)
                return;
            var adorner = new HintAdorner(textBox, layer);
            layer.Add(adorner);
            textBox.SetValue(AdornerProperty, adorner);
        }

        private static void Detach(TextBox textBox)
        {
            HintAdorner adorner = GetAdorner(textBox);
            if (adorner == null)
                return;
            adorner.Layer.Remove(adorner);
            textBox.ClearValue(AdornerProperty);
        }

        private sealed class HintAdorner : Adorner
        {
            private readonly TextBox _textBox;

            public HintAdorner(TextBox textBox, AdornerLayer layer) : base(textBox)
            {
                _textBox = textBox;
                Layer = layer;
                IsHitTestVisible = false;
            }

            public AdornerLayer Layer { get; }

            protected override void OnRender(DrawingContext drawingContext)
            {
                object hint = GetHint(_textBox);
                if (hint == null || !string.IsNullOrEmpty(_textBox.Text))
                    return;

                var text = new FormattedText(hint.ToString(), CultureInfo.CurrentUICulture, _textBox.FlowDirection,
                    new Typeface(_textBox.FontFamily, _textBox.FontStyle, _textBox.FontWeight, _textBox.FontStretch),
                    _textBox.FontSize, Brushes.Gray, VisualTreeHelper.GetDpi(this).PixelsPerDip);

                Thickness border = _textBox.BorderThickness, padding = _textBox.Padding;
                double x = border.Left + padding.Left + 2;
                double y = _textBox.AcceptsReturn
                    ? border.Top + padding.Top
                    : (_textBox.ActualHeight - text.Height) / 2;
                drawingContext.DrawText(text, new Point(x, y));
            }
        }
    }
}
