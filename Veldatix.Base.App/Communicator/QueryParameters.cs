/*
 * Collects key/value pairs in insertion order and renders them as a query string starting with
 * '?', writing enum values as integers unless that is turned off; an optional timestamp built from
 * the current UTC ticks can be added first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Base.App.Communicator
{
    public class QueryParameters : IEnumerable<Tuple<string, object>>
    {
        private readonly bool _enumAsInt;
        private readonly List<Tuple<string, object>> _parameters = new List<Tuple<string, object>>();

        public QueryParameters(bool enumAsInt = true, bool createTimestamp = false)
        {
            _enumAsInt = enumAsInt;
            if (createTimestamp)
            {
                // Keeps caches between the app and the backend from answering with an earlier result.
                Add("timestamp", DateTime.UtcNow.Ticks);
            }
        }

        /// <summary>
        /// Key and value are stored as given, with no escaping, and duplicate keys are kept, so
        /// callers must pass text already safe for a URL.
        /// </summary>
        public void Add(string uriSafeKey, object uriSafeValue)
        {
            _parameters.Add(new Tuple<string, object>(uriSafeKey, uriSafeValue));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<Tuple<string, object>> GetEnumerator()
        {
            return _parameters.GetEnumerator();
        }

        public override string ToString()
        {
            // Example: Add("a", 1) and Add("b", an enum member whose value is 2) give "?a=1&b=2";
            // no parameters give "", and a null value renders as an empty string.
            return _parameters.Count == 0 ? "" : "?" + string.Join("&", _parameters.Select(tuple => tuple.Item1 + "=" + createValue(tuple.Item2)));
        }

        private object createValue(object value)
        {
            if (_enumAsInt && value is Enum)
            {
                // Expects enums backed by int, since this unboxing cast throws
                // InvalidCastException for any other underlying type.
                return (int)value;
            }

            return value;
        }
    }
}
