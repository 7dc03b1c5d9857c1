/*
 * Code-behind for the presets view; it only loads the markup.
 */
using System.Windows.Controls;

namespace FMB.WpfCore.Controls.DynamicTable.Presets;

public partial class PresetsView : UserControl
{
    public PresetsView()
    {
        InitializeComponent();
    }
}
