/*
 * Gives the TetraFeatureBits flags a distinct type through the ulong bit wrapper.
 */
using FMB.Core.Conventions;

namespace FMB.Core.Device;

public class TetraFeatures : ULongFeatureBitsWrapper<TetraFeatureBits>
{
}
