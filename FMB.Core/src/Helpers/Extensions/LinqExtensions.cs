/*
 * Runs an action on a reference only when it is not null, then returns that same reference for
 * chaining.
 */
using System;

namespace FMB.Core.Helpers.Extensions
{
    public static class LinqExtensions
    {
        public static T IfNotNull<T>(this T item, Action<T> action) where T : class
        {
            if (item == null)
                return null;

            action(item);

            return item;
        }
    }
}
