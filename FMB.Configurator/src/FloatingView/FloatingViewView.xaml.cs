/*
 * Code-behind for the floating panel host. It takes its view model from the service locator before
 * loading its XAML, so the bindings see it.
 */
using System.Windows.Controls;

using FMB.Configurator.FloatingComponents;
using FMB.Core;

namespace FMB.Configurator.FloatingView;

/// <summary>
/// Interaction logic for FloatingComponentView.xaml
/// </summary>
public partial class FloatingViewView : UserControl
{
    public FloatingViewView()
    {
        DataContext = ResourceLocator.GetInstance<FloatingComponentViewModel>();
        InitializeComponent();
    }
}
