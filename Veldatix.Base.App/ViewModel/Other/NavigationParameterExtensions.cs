/*
 * Lets navigation parameters be keyed by enum or ExtendableEnumBase values instead of strings:
 * every overload turns the key into its ToString text and forwards to the string-keyed Prism API.
 * On top of that it adds reads with a default, a try-read, a read that throws when the key is
 * absent, and two shortcuts for boolean flags.
 */
using System;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Service.Other;
using Prism.Navigation;

namespace Veldatix.Base.App.ViewModel.Other
{
    public static class NavigationParameterExtensions
    {
        public static INavigationParameters Add(this INavigationParameters parameters, Enum key, object value)
        {
            // Returns the same collection so calls can be chained.
            parameters.Add(key.ToString(), value);
            return parameters;
        }

        public static INavigationParameters Add(this INavigationParameters parameters, ExtendableEnumBase key, object value)
        {
            parameters.Add(key.ToString(), value);
            return parameters;
        }

        public static T GetValue<T>(this INavigationParameters parameters, Enum key)
        {
            return parameters.GetValue<T>(key.ToString());
        }
        public static T GetValue<T>(this INavigationParameters parameters, ExtendableEnumBase key)
        {
            return parameters.GetValue<T>(key.ToString());
        }
        public static T GetValue<T>(this INavigationParameters parameters, Enum key, T defaultValue)
        {
            // Only a missing key yields the default; a present key is always read through
            // GetValue.
            if (!parameters.ContainsKey(key))
            {
                return defaultValue;
            }
            return parameters.GetValue<T>(key);
        }
        public static T GetValue<T>(this INavigationParameters parameters, ExtendableEnumBase key, T defaultValue)
        {
            if (!parameters.ContainsKey(key))
            {
                return defaultValue;
            }
            return parameters.GetValue<T>(key);
        }
        public static bool TryGetValue<T>(this INavigationParameters parameters, ExtendableEnumBase key, out T value)
        {
            bool containsKey = parameters.ContainsKey(key);
            // A missing key leaves value at the default of T, such as 0 or null.
            value = containsKey ? parameters.GetValue<T>(key) : default;
            return containsKey;
        }
        public static bool ContainsKey(this INavigationParameters parameters, Enum key)
        {
            return parameters.ContainsKey(key.ToString());
        }
        public static bool ContainsKey(this INavigationParameters parameters, ExtendableEnumBase key)
        {
            return parameters.ContainsKey(key.ToString());
        }
        public static T RequireValue<T>(this INavigationParameters parameters, ExtendableEnumBase key)
        {
            if (parameters.TryGetValue(key, out T value))
            {
                return value;
            }
            // The message names the key through its ToString text.
            throw new InvalidOperationException($"Required '{key}' in NavigationParameters, but it was not present.");
        }

        /// <summary>
        /// GetIsEditable
        /// Get if the IsEditable enum property in parameters is true.
        /// </summary>
        public static bool GetIsEditable(this INavigationParameters parameters)
        {
            if (parameters.ContainsKey(NavigationParameterNameBase.IsEditable))
                return (parameters[NavigationParameterNameBase.IsEditable.ToString()] as bool?) ?? false;
            return false;
        }

        public static bool GetIncludeNone(this INavigationParameters contextParameters)
        {
            // A null collection counts as no flag, so callers need not check for null first.
            return contextParameters != null && contextParameters.ContainsKey(NavigationParameterNameBase.IncludeNone) && contextParameters.GetValue<bool>(NavigationParameterNameBase.IncludeNone);
        }

    }
}
