namespace FMB.Core.Conventions;

/// <summary>
/// Bit positions of the Tetra feature value.
/// </summary>
public enum TetraFeatureBits
{
    SupportsVehicleMakeModelYear = 0,
    VehicleConf = 1
}
