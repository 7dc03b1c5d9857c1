/*
 * Reports what a TAT1 device supports: status availability depending on firmware, UART boot mode,
 * its family, and no per-link timeout entries.
 */
using System;
using System.Collections.Generic;
using SerialPortWrapper;

namespace FMB.Core.Communication.DeviceExceptionalFeatures;

public sealed class TatFeatures : IDeviceFeatures
{
  public const string Name = "TAT";
  public static readonly IReadOnlyCollection<string> Hardwares = new List<string> { "TAT1" };

  private readonly DeviceInfo _deviceInfo;

  public TatFeatures(DeviceInfo deviceInfo)
  {
    _deviceInfo = deviceInfo;
  }

  public bool Statuses()
  {
    // Compares whole versions, so firmware 1.0.19 yields false, while 1.0.20 or anything later,
    // such as 1.1.0, yields true.
    return _deviceInfo.FirmwareVersion >= new Version(1, 0, 20);
  }

  public bool UartBootModeSupported()
  {
    return true;
  }

  public Dictionary<LinkType, int> StoreConfigurationTimeouts()
  {
    // Returns an empty map, so no link type gets a timeout entry here.
    return new Dictionary<LinkType, int>();
  }

  public Dictionary<LinkType, int> FormatSdCardTimeouts()
  {
    return new Dictionary<LinkType, int>();
  }

  public DeviceFamily GetFamily()
  {
    return DeviceFamily.TAT;
  }
}
