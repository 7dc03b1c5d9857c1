using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;

/// <summary>
/// The vehicle weight input of the calculator.
/// </summary>
public class WeightParameter
{
    [XmlAttribute]
    public int Weight { get; set; }

    [XmlAttribute]
    public int MinWeight { get; set; }

    [XmlAttribute]
    public int MaxWeight { get; set; }

    [XmlAttribute]
    public int WeightIncrement { get; set; }
}
