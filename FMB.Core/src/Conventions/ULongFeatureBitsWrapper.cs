using System.Runtime.CompilerServices;

namespace FMB.Core.Conventions;

/// <summary>
/// Stores up to 64 feature flags in a ulong, where a feature id is the bit position, from 0 to 63.
/// </summary>
public class ULongFeatureBitsWrapper<TFeatureBits> where TFeatureBits : Enum
{
	private ulong _features;

	/// <summary>
	/// Gets whether all features are disabled
	/// </summary>
	public bool IsEmpty => _features == 0;

	/// <summary>
	/// Gets enabled features
	/// </summary>
	public IEnumerable<int> GetFeatures()
	{
		ulong features = _features;
		for (int id = 0; id < 64; id++)
		{
			ulong flag = 1UL << id;
			if ((features & flag) != 0)
			{
				yield return id;
			}
		}
	}

	/// <summary>
	/// Checks whether the specified feature have been enabled
	/// </summary>
	/// <param name="featureBit">Feature to check</param>
	/// <returns>True, if the specified feature have been enabled, false otherwise</returns>
	public bool HasFeature(TFeatureBits featureBit)
	{
		// The enum value is reinterpreted as an int, so the enum's underlying type must be 4 bytes
		// wide. The enum value is the bit index, not a mask.
		int id = Unsafe.As<TFeatureBits, int>(ref featureBit);
		return HasFeature(id);
	}

	/// <summary>
	/// Checks whether the specified feature have been enabled
	/// </summary>
	/// <param name="id">Feature id to check</param>
	/// <returns>True, if the specified feature have been enabled, false otherwise</returns>
	public bool HasFeature(int id)
	{
		// The shift count is taken modulo 64, so id 64 tests bit 0 and a negative id wraps around.
		// Callers must keep ids within 0 to 63.
		ulong flag = 1UL << id;
		return (_features & flag) != 0;
	}

	/// <summary>
	/// Disables all features
	/// </summary>
	public void Clear()
	{
		_features = 0;
	}

	/// <summary>
	/// Enables all features
	/// </summary>
	public void EnableAll()
	{
		_features = ulong.MaxValue;
	}

	/// <summary>
	/// Enables a specific feature
	/// </summary>
	/// <param name="id">Feature id</param>
	public void Enable(int id)
	{
		// The shift is masked to 64 here too. For example, Enable(65) sets bit 1.
		_features |= 1UL << id;
	}

	/// <summary>
	/// Disables a specific feature
	/// </summary>
	/// <param name="id">Feature id</param>
	public void Disable(int id)
	{
		_features &= ~(1UL << id);
	}

	/// <summary>
	/// Sets whether the feature is enabled
	/// </summary>
	/// <param name="id">Feature id</param>
	/// <param name="value">Whether to enable the feature</param>
	public void Set(int id, bool value)
	{
		if (value)
		{
			Enable(id);
		}
		else
		{
			Disable(id);
		}
	}

	/// <summary>
	/// Sets the enabled features
	/// </summary>
	/// <param name="features">Features to enable</param>
	public void Set(ulong features)
	{
		_features = features;
	}
}
