// Stand-in for an icon-image markup extension of FontAwesome.WPF (package not served here):
// {fa:IconSource SearchPlus} gives an ImageSource of that icon, e.g. for Image.Source.
using System;
using System.Windows.Markup;
using System.Windows.Media;

namespace FontAwesome.WPF
{
    [MarkupExtensionReturnType(typeof(ImageSource))]
    public class IconSource : MarkupExtension
    {
        public IconSource()
        {
        }

        public IconSource(FontAwesomeIcon icon)
        {
            Icon = icon;
        }

        [ConstructorArgument("icon")]
        public FontAwesomeIcon Icon { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) =>
            FontAwesomeShapes.CreateImage(Icon, Brushes.Black);
    }
}
