using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;

/// <summary>
/// The eco-driving calculator; it writes its results into the acceleration, braking and
/// cornering parameters.
/// </summary>
public class CalculatorModel : UiControl
{
    [XmlAttribute]
    public int AccelerationId { get; set; }

    [XmlAttribute]
    public int BrakingId { get; set; }

    [XmlAttribute]
    public int CorneringId { get; set; }

    public EcoDrivingParameters EcoDrivingParameters { get; set; } = new();
}
