/*
 * Reads an array element by index, returning default(T) for a negative or too-large index and,
 * through the catch, for a null array.
 */
using System;

namespace FMB.Core.Helpers.Extensions
{
    public static class EnumerableExtensions
    {      
        public static T TryGetValue<T>(this T[] array, int index)
        {
            try
            {
                return index < 0 ? default(T) : index < array.Length ? array[index] : default(T);
            }
            catch (Exception)
            {

                return default(T);
            }
        }
    }
}
