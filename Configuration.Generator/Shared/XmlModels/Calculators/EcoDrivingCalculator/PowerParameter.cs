using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;

/// <summary>
/// The engine power input of the calculator.
/// </summary>
public class PowerParameter
{
    [XmlAttribute]
    public int Power { get; set; }

    [XmlAttribute]
    public int MinPower { get; set; }

    [XmlAttribute]
    public int MaxPower { get; set; }

    [XmlAttribute]
    public int PowerIncrement { get; set; }
}
