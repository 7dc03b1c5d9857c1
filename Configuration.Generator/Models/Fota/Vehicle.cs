namespace Configuration.Generator.Models.Fota;

/// <summary>
/// A vehicle model the FOTA web service has a CAN configuration for.
/// </summary>
public class Vehicle
{
    public int Vehicle_id { get; set; }

    public string Make { get; set; }

    public string VehicleCaption { get; set; }
}
