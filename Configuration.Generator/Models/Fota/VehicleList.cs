/*
 * The body of the FOTA vehicles reply, bound from its Vehicles array.
 */
namespace Configuration.Generator.Models.Fota;

public class VehicleList
{
    public List<Vehicle> Vehicles { get; set; } = new();
}
