/*
 * Maps field names to maximum input lengths, combining a fixed base set with entries a subclass
 * adds by overriding GetAppFieldLengths.
 */
using System.Collections.Generic;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Other
{
    public class MaxInputLength : IMaxInputLength
    {
        private readonly Dictionary<string, int> _lengths;

        protected MaxInputLength()
        {
            // GetAppFieldLengths runs from this constructor, before any subclass constructor body.
            // Add throws on a name already in the base set, so subclasses cannot redefine the base
            // lengths.
            _lengths = GetBaseFieldLengths();

            foreach (var (item, value) in GetAppFieldLengths())
            {
                _lengths.Add(item, value);
            }
        }

        public int Get(string propertyName)
        {
            if (_lengths.TryGetValue(propertyName, out var result))
            {
                return result;
            }

            // Unknown names throw rather than returning a default length.
            throw new System.ArgumentException($"Invalid property name {propertyName}");
        }

        protected virtual Dictionary<string, int> GetAppFieldLengths()
        {
            return new Dictionary<string, int>();
        }

        private Dictionary<string, int> GetBaseFieldLengths()
        {
            return new Dictionary<string, int>
            {
                { "DocumentDescription", 50 },
                { "Signer", 50 },
                { "EmailSigner", 50 },
            };
        }
    }
}
