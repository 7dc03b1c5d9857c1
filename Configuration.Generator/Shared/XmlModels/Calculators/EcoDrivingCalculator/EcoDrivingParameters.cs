/*
 * Groups the weight and power inputs; both start as new objects, so neither is null after
 * construction.
 */
namespace Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;

public class EcoDrivingParameters
{
    public WeightParameter WeightParameter { get; set; } = new();

    public PowerParameter PowerParameter { get; set; } = new();
}
