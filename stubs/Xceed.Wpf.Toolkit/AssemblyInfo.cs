// Stand-in for the Extended.Wpf.Toolkit package (not served by the registry): only the members this program calls.
using System.Windows;
using System.Windows.Markup;

// Default templates come from Themes/Generic.xaml in this assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
