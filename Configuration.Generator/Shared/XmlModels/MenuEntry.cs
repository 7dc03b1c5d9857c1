using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels;

/// <summary>
/// One menu entry and its screen.
/// </summary>
public class MenuEntry : VisibilityConfigurationBase
{
    /// <summary>
    /// The caption, also used as localisation key.
    /// </summary>
    [XmlAttribute]
    public string Name { get; set; }

    public ViewConfiguration ViewConfiguration { get; set; }
}
