// Stand-in for the assembly-level XAML mappings of the MaterialDesignThemes.Wpf and FontAwesome.WPF
// packages (not served here): the XML namespaces the app's XAML uses, and the theme dictionary
// (Themes/Generic.xaml) that holds the default look of DialogHost.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]
[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]
