/*
 * Adds to string-keyed dictionaries without overwriting, converts pair and tuple sequences to
 * dictionaries, and lets key-value pairs be deconstructed in foreach.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Base.Shared.Model.Services
{
    public static class DictionaryExtensions
    {
        public static void SafeAdd<T>(this IDictionary<string, T> properties, string key, T value)
        {
            var i = 0;
            while (true)
            {
                // Appends the attempt number to the key: with a and a1 present, the value goes in
                // at a2.
                var keyToTry = i == 0 ? key : key + i;
                if (!properties.ContainsKey(keyToTry))
                {
                    properties[keyToTry] = value;
                    return;
                }

                i++;
            }
        }

        public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(
            this IEnumerable<KeyValuePair<TKey, TValue>> @this)
            => @this.ToDictionary(x => x.Key, x => x.Value);

        public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(
            this IEnumerable<(TKey, TValue)> @this)
            => @this.ToDictionary(x => x.Item1, x => x.Item2);

        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> kvp, out TKey key, out TValue value)
        {
            key = kvp.Key;
            value = kvp.Value;
        }
    }
}
