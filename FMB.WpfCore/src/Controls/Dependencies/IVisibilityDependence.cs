using Configuration.Generator.Shared.XmlModels;

namespace FMB.WpfCore.Controls.Dependencies
{
    /// <summary>
    /// Wires the enable and visibility rules of the configuration onto menu items, controls and
    /// IO elements.
    /// </summary>
    public interface IVisibilityDependence
    {
        void OnMenuItem(IVisibilityConfiguration configuration, MenuItem menuItem);

        void OnControl(IVisibilityConfiguration configuration, ControlBase control);

        void OnIoElement(IVisibilityConfiguration configuration, IoTrackItem control);
    }
}
