/*
 * Collects string key-value details as a dictionary that callers build up through chained calls,
 * each returning the same instance. Almost every adder routes through
 * DictionaryExtensions.SafeAdd, so a repeated key is kept under a numbered variant instead of
 * overwriting. Only Put and the message constructor write through the indexer and replace. Details
 * attached to an exception under SystemExtensions.AdditionalInfoKey can be merged in, and a flag
 * value travels alongside for callers to test.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.Shared.Model.Services
{
    public sealed class AdditionalInformation : Dictionary<string, string>
    {
        private const string MessageKey = "message";

        public bool IsUserInformationAdded { get; set; } = false;

        /// <summary>
        /// Starts as AdditionalInformationFlags.All until SetFlags replaces it outright, with no
        /// bitwise merge.
        /// </summary>
        private AdditionalInformationFlags _flags = AdditionalInformationFlags.All;

        public AdditionalInformation()
        {
        }

        public AdditionalInformation(string message)
        {
            this[MessageKey] = message;
        }

        public AdditionalInformation SetFlags(AdditionalInformationFlags flags)
        {
            _flags = flags;
            return this;
        }

        /// <summary>
        /// True only when every bit of the argument is set, while HasAnyFlag needs one shared bit.
        /// For a zero argument this returns true and HasAnyFlag returns false.
        /// </summary>
        public bool HasFlags(AdditionalInformationFlags flags) => _flags.HasFlag(flags);

        public bool HasAnyFlag(AdditionalInformationFlags flags) => (_flags & flags) != 0;

        public AdditionalInformation AddMeasurement(string key, long value)
        {
            return safeAdd(key, $"{value}");
        }

        public AdditionalInformation AddAdditionalInfoFromException(Exception exception)
        {
            // Searches the exception and at most its direct inner exception. A null exception
            // yields an empty dictionary. An inner exception without the entry yields null, which
            // the check below skips.
            var info = getAdditionalInfoFromException(exception);

            if (info != null)
            {
                foreach (var key in info.Keys)
                {
                    // SafeAdd keeps existing keys, so a key already present is stored as key1,
                    // key2 and so on.
                    this.SafeAdd(key, info[key]);
                }
            }

            return this;
        }

        private Dictionary<string, string> getAdditionalInfoFromException(Exception exception, bool isInner = false)
        {
            if (ReferenceEquals(exception, null))
            {
                return new Dictionary<string, string>();
            }

            const string key = SystemExtensions.AdditionalInfoKey;
            bool exceptionHasInfos = ((exception.Data?.Contains(key)) ?? false);
            if (exceptionHasInfos)
            {
                // The as cast yields null if the stored value is some other type, and the caller
                // then adds nothing.
                return exception.Data[key] as Dictionary<string, string>;
            }

            // Recurses once only: isInner stops the walk at the first inner exception, so deeper
            // ones are never inspected.
            return isInner
                ? null
                : getAdditionalInfoFromException(exception.InnerException, true);
        }

        public AdditionalInformation AddInformation(bool condition, string key, string value)
        {
            if (!condition)
            {
                return this;
            }

            return AddInformation(key, value);
        }

        /// <summary>
        /// The factory runs only when condition is true, so a skipped entry never computes its
        /// value.
        /// </summary>
        public AdditionalInformation AddInformation(bool condition, string key, Func<string> valueFactory)
        {
            if (!condition)
            {
                return this;
            }

            return AddInformation(key, valueFactory.Invoke());
        }

        public AdditionalInformation AddInformation(string key, string value)
            => safeAdd(key, value);

        public AdditionalInformation AddInformation(string key, int value) 
            => AddInformation(key, $"{value}");

        public AdditionalInformation AddInfo(bool condition, string key, string value)
            => AddInformation(condition, key, value);

        public AdditionalInformation AddInfo(bool condition, string key, Func<string> valueFactory)
            => AddInformation(condition, key, valueFactory);

        public AdditionalInformation AddInfo(string key, string value) => AddInformation(key, value);

        public AdditionalInformation AddInfo(string key, int value) => AddInformation(key, value);

        public AdditionalInformation AddMessage(string message)
        {
            return SetMessage(message);
        }

        /// <summary>
        /// Goes through safeAdd, so once the constructor has set a message, a second one is stored
        /// under message1 instead of replacing it.
        /// </summary>
        public AdditionalInformation SetMessage(string message)
        {
            return safeAdd(MessageKey, message);
        }

        public AdditionalInformation AddTiming(long elapsedMilliseconds, string key = "ElapsedTime")
        {
            return safeAdd(key, $"{elapsedMilliseconds}");
        }

        public AdditionalInformation AddDictionary(Dictionary<string, string> dictionary)
        {
            foreach (var key in dictionary.Keys)
            {
                this.SafeAdd(key, dictionary[key]);
            }

            return this;
        }

        /// <summary>
        /// Keys and values become strings by interpolation, and a null value becomes an empty
        /// string.
        /// </summary>
        public AdditionalInformation AddDictionary(OrderedDictionary dictionary)
        {
            foreach (var key in dictionary.Keys)
            {
                this.SafeAdd($"{key}", $"{dictionary[key]}");
            }

            return this;
        }

        public AdditionalInformation SetRequestMethod(string method)
            => safeAdd("method", method);

        public AdditionalInformation SetRequestUrl(string url)
            => safeAdd("requestUrl", url);

        /// <summary>
        /// Overwrites an existing key, unlike the adders above.
        /// </summary>
        public AdditionalInformation Put(string key, string value)
        {
            this[key] = value;
            return this;
        }

        /// <summary>
        /// Private fluent wrapper over the SafeAdd extension, so expression-bodied members can
        /// return this.
        /// </summary>
        private AdditionalInformation safeAdd(string key, string value)
        {
            this.SafeAdd(key, value);
            return this;
        }
    }
}
