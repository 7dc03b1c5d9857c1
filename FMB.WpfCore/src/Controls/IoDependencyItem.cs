/*
 * Holds one row's IO combo box and its dependency-mode combo box.
 */
namespace FMB.WpfCore.Controls
{
    public class IoDependencyItem
    {
        public ComboBoxControl IoProperty { get; set; }
        public ComboBoxControl IoDependencyMode { get; set; }
    }
}
