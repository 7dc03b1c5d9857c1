/*
 * Turns a device's numbered key/value info reply into typed properties. The constructor first
 * filters the raw pairs down to printable values with integer keys. It then derives a second map
 * holding the values that also parse as integers. The integer map sets counters and flags, and the
 * string map sets versions, SIM statuses, feature bits and hardware details. A key whose value
 * parses as an integer is in both maps, so both loops see it. Valid reports whether both SIM
 * statuses arrived, and the info reply parser uses it to decide whether to keep the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configuration.Generator;
using FMB.Core.Device;
using FMB.Core.Helpers;
using SerialPortWrapper;

namespace FMB.Core.Communication;

public class DeviceInfo
{
    public DeviceInfo(IEnumerable<ResponseValue>? responseValues)
    {
        // A null sequence leaves every property at its default: InfoAvailable stays false, and
        // FwHwFeatures and HardwareInformation stay null.
        if (responseValues == null)
        {
            return;
        }

        FwHwFeatures = new FwHwFeatures();
        HardwareInformation = new HardwareInformation();
        InfoAvailable = true;
        // These defaults stay when their keys are absent: SpecId is 1 unless key 11 holds an
        // integer, and BlueFirmwareVersion is "-" until set from outside.
        SpecId = 1;
        BlueFirmwareVersion = "-";
        Dictionary<int, string> validValues = GetValidValues(responseValues);
        Dictionary<int, int> intValues = GetIntValues(validValues);
        foreach (KeyValuePair<int, int> intValue in intValues)
        {
            switch (intValue.Key)
            {
                case 4:
                    ActiveSim = intValue.Value;
                    break;
                case 7:
                    ActiveSimPinRetryLeft = intValue.Value;
                    break;
                // Key 8 marks keywords as supported whenever its value is an integer. Only the
                // value 1 also counts as authorized, so "0" gives supported but not authorized.
                case 8:
                    KeywordSupported = true;
                    Authorized = intValue.Value.Equals(1);
                    break;
                case 9:
                    ActiveSimLockEnabled = intValue.Value.Equals(1);
                    break;
                case 10:
                    ReadRecordsEnabled = intValue.Value.Equals(1);
                    break;
                case 11:
                    SpecId = intValue.Value;
                    break;
                case 16:
                    SupportXimMinification = intValue.Value.Equals(1);
                    break;
                case 17:
                    ActiveSimPukRetryLeft = intValue.Value;
                    break;
            }
        }

        foreach (KeyValuePair<int, string> validValue in validValues)
        {
            switch (validValue.Key)
            {
                // The Version constructor and Version.Parse both throw on text that is not a
                // dotted numeric version, and that exception leaves this constructor.
                case 0:
                    FirmwareVersion = new Version(validValue.Value);
                    break;
                case 1:
                    ConfigurationVersion = Version.Parse(validValue.Value);
                    break;
                case 2:
                    HwVersion = validValue.Value;
                    break;
                case 3:
                    Imei = validValue.Value;
                    break;
                case 5:
                    Sim1Status = validValue.Value;
                    break;
                case 6:
                    Sim2Status = validValue.Value;
                    break;
                case 12:
                    // A value that is not an unsigned 64-bit integer leaves the feature set
                    // untouched.
                    if (ulong.TryParse(validValue.Value, out var hwFwFeatures))
                    {
                        FwHwFeatures.Set(hwFwFeatures);
                    }
                    break;
                case 13:
                    FirmwareRevision = validValue.Value;
                    break;
                case 14:
                    // Empty pieces are dropped, so "a::b" gives the two parts "a" and "b".
                    string[] parts = validValue.Value.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                    HardwareInformation.Set(parts);
                    break;
            }
        }
    }

    public string? BlueFirmwareVersion { get; set; }

    public string? HwVersion { get; }

    public string? Imei { get; }

    public Version? ConfigurationVersion { get; }

    public Version? FirmwareVersion { get; }

    public string? FirmwareRevision { get; }

    public int ActiveSim { get; }

    public string? Sim1Status { get; }

    public string? Sim2Status { get; }

    public int ActiveSimPinRetryLeft { get; }

    public int ActiveSimPukRetryLeft { get; }

    public bool InfoAvailable { get; }

    public bool KeywordSupported { get; }

    public bool Authorized { get; }

    public bool ActiveSimLockEnabled { get; }

    public bool ReadRecordsEnabled { get; }

    public int SpecId { get; }

    public FwHwFeatures FwHwFeatures { get; }

    public TetraFeatures? TetraFeatures { get; set; }

    public HardwareInformation HardwareInformation { get; }

    public bool SupportXimMinification { get; }

    public bool Valid => !string.IsNullOrEmpty(Sim1Status) && !string.IsNullOrEmpty(Sim2Status);

    public string? ChipId { get; set; }

    public bool LvcanIsPresent { get; set; }

    /// <summary>
    /// Keeps pairs whose value is non-null and made only of printable characters, and whose key
    /// text parses as an integer. Two keys that parse to the same number, such as "4" and "04",
    /// make ToDictionary throw.
    /// </summary>
    private Dictionary<int, string> GetValidValues(IEnumerable<ResponseValue> responseValues)
    {
        return
            responseValues.Where(r => r.Value != null)
                .Where(r => $"{r.Value}".All(AsciiHelper.IsPrintableCharacter))
                .Where(r => int.TryParse($"{r.Key}", out _))
                .ToDictionary(k => int.Parse($"{k.Key}"), v => $"{v.Value}");
    }

    /// <summary>
    /// Returns the subset of the filtered map whose values parse as integers; for example, key 11
    /// with "3" lands here as 3.
    /// </summary>
    private static Dictionary<int, int> GetIntValues(Dictionary<int, string> responseValues)
    {
        return responseValues.Where(v => int.TryParse(v.Value.ToString(), out _))
            .ToDictionary(k => int.Parse(k.Key.ToString()), v => int.Parse(v.Value.ToString()));
    }
}
