/*
 * String helpers for replacing one character by position and for collapsing a list of integers
 * into compact range labels.
 */
using System;
using System.Collections.Generic;

namespace FMB.Core.Helpers.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Null input returns null; an index outside the string throws IndexOutOfRangeException
        /// from the array write.
        /// </summary>
        public static string ReplaceAt(this string input, int index, char newChar)
        {
            if (input is null) return null;
            char[] chars = input.ToCharArray();
            chars[index] = newChar;
            return new string(chars);
        }

        /// <summary>
        /// Expects ascending order: {1, 2, 3, 5, 7, 8} gives "1-3", "5", "7-8". Unsorted or
        /// duplicate input only splits runs, so {1, 1, 2} gives "1" and "1-2", and an empty list
        /// gives no ranges.
        /// </summary>
        public static IEnumerable<string> GenerateRanges(this IEnumerable<int> sortedList)
        {
            ArgumentNullException.ThrowIfNull(sortedList);

            var ranges = new List<string>();
            int? rangeStart = null;
            int? rangeEnd = null;

            foreach (var num in sortedList)
            {
                if (!rangeStart.HasValue)
                {
                    // Initialize the start and end of a new range
                    rangeStart = num;
                    rangeEnd = num;
                }
                else
                {
                    if (rangeEnd + 1 == num)
                    {
                        // Continue the current range
                        rangeEnd = num;
                    }
                    else
                    {
                        // Close the current range and start a new one
                        ranges.Add(FormatRange(rangeStart.Value, rangeEnd.Value));
                        rangeStart = num;
                        rangeEnd = num;
                    }
                }
            }

            // Close the last range
            if (rangeStart.HasValue)
            {
                ranges.Add(FormatRange(rangeStart.Value, rangeEnd.Value));
            }

            return ranges;
        }

        private static string FormatRange(int rangeStart, int rangeEnd)
        {
            // A run of one number prints alone, so a range from 5 to 5 becomes "5" instead of
            // "5-5".
            return rangeStart == rangeEnd ? $"{rangeStart}" : $"{rangeStart}-{rangeEnd}";
        }
    }
}
