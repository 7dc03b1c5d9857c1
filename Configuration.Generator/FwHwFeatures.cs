namespace Configuration.Generator;

/// <summary>
/// The firmware and hardware feature bits a device reports; feature n is bit n.
/// </summary>
public class FwHwFeatures
{
    private ulong _features;

    public void Set(ulong features)
    {
        _features = features;
    }

    public void EnableAll()
    {
        _features = ulong.MaxValue;
    }

    public bool HasFeature(int feature) => feature is >= 0 and < 64 && (_features & (1UL << feature)) != 0;
}
