/*
 * Lets a sequence that may be null be enumerated by returning an empty one in its place.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolviTro.Module
{
    public static class IEnumerableExtension
    {
        public static IEnumerable<T> OrEmptyIfNull<T>(this IEnumerable<T> collection)
        {
            return collection ?? Enumerable.Empty<T>();
        }
    }
}
