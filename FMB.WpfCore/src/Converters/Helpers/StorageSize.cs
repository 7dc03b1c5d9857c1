/*
 * Wraps a byte count and formats it as text in the largest unit that holds it, from B up to TB.
 */
using System;

namespace FMB.WpfCore.Converters.Helpers
{
    internal class StorageSize
    {
        private StorageSize(ulong value) => Bytes = value;

        public ulong Bytes { get; }

        /// <summary>
        /// Divides by 1048576.0, so the result keeps fractions; for example, 1572864 bytes gives
        /// 1.5.
        /// </summary>
        public double MegaBytes => Bytes / BytesInMegaByte;

        public static StorageSize FromBytes(ulong value) => new(value);

        public string GetHighestUnitValue(bool expendMegaBytes = false)
        {
            var unitValues = new[] { "B", "KB", "MB", "GB", "TB" };
            var index = expendMegaBytes ? 2 : 3;
            for (var i = 0; i < unitValues.Length; ++i)
            {
                // The strict ">" keeps an exact boundary in the lower unit: 1024 bytes prints
                // "1024 B". For 1572864 bytes, i=0 and i=1 are skipped, and at i=2 num is 1.5.
                // With the default index 3 this prints "1 MB"; with expendMegaBytes it prints "1.5
                // MB".
                if (Bytes > Math.Pow(1024, i + 1))
                {
                    continue;
                }

                var num = Bytes / Math.Pow(1024, i);

                return i < index ? $"{Math.Floor(num)} {unitValues[i]}" : num.ToString("0.##") + " " + unitValues[i];
            }

            // Reached only when Bytes exceeds 1024^5, beyond the TB unit.
            return 0 + "B";
        }
        
        private const double BytesInMegaByte = 1048576.0;
    }
}
