/*
 * Code-behind for the language user control; its constructor only loads the control's XAML
 * content.
 */
using System.Windows.Controls;

namespace FMB.Configurator.FloatingComponents.Components.Language;

public partial class LanguageView : UserControl
{
    public LanguageView()
    {
        InitializeComponent();
    }
}
