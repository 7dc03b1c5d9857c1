namespace FMB.Core.Helpers;

public static class Converters
{
    /// <summary>
    /// The bytes written as hex digits, two per byte, for example "0A1B" gives 0x0A, 0x1B.
    /// </summary>
    public static byte[] StringToByteArray(this string hex) => Convert.FromHexString(hex);
}
