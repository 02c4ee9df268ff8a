/*
 * String helpers for carrying text through URLs and for small edits. Text is UTF-8 encoded and
 * then turned into standard or URL-safe Base64. The decoders reverse either form, and the Try
 * variants turn a FormatException into a false result. UrlSafe and FromUriCompatible wrap the
 * URL-safe pair with an empty-input check. The remaining members cover case changes, Guid and date
 * checks, joining and repeated replacement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.Shared.Model.Services
{
    public static class StringExtensions
    {
        public static string Base64Encode(this string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        public static string Base64UrlEncode(this string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            // Drops the padding and swaps + and / for - and _, so ab gives YWI= in standard Base64
            // and YWI here.
            return Convert.ToBase64String(plainTextBytes)
                .Replace("=", "")
                .Replace('+', '-')
                .Replace('/', '_');
        }

        public static string Base64Decode(this string base64EncodedText)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedText);
            // Bytes that are not valid UTF-8 do not throw; the decoder puts replacement characters
            // in their place.
            return Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);
        }

        public static string Base64UrlDecode(this string base64UrlEncodedText)
        {
            var text = base64UrlEncodedText.Replace('-', '+').Replace('_', '/');
            // Restores padding to a multiple of four from the original length. A length of 3 gets
            // (4 - 3) % 4 = 1 '=', and a multiple of four gets none. A length leaving remainder 1
            // gets three, which FromBase64String rejects with a FormatException.
            text = text.PadRight(base64UrlEncodedText.Length + (4 - (base64UrlEncodedText.Length % 4)) % 4, '=');

            var base64EncodedBytes = Convert.FromBase64String(text);
            return Encoding.UTF8.GetString(base64EncodedBytes, 0, base64EncodedBytes.Length);
        }

        public static bool TryBase64Decode(this string base64EncodedText, out string decodedText)
        {
            // Only FormatException is caught, so a null input still throws ArgumentNullException.
            try
            {
                decodedText = base64EncodedText.Base64Decode();
                return true;
            }
            catch (FormatException)
            {
                decodedText = string.Empty;
                return false;
            }
        }

        public static bool TryBase64UrlDecode(this string base64UrlEncodedText, out string decodedText)
        {
            try
            {
                decodedText = base64UrlEncodedText.Base64UrlDecode();
                return true;
            }
            catch (FormatException)
            {
                decodedText = string.Empty;
                return false;
            }
        }

        public static string UrlSafe(
            this string source,
            [CallerArgumentExpression(nameof(source))] string callerArgument = null)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentException($"the provided {nameof(source)} ({callerArgument ?? "n/a"}) is null or empty");
            }

            return source.Base64UrlEncode();
        }

        public static string FromUriCompatible(this string source, bool useBase64UrlDecoding = true)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentException($"the provided {nameof(source)} is null or empty");
            }

            if (useBase64UrlDecoding)
            {
                // URL-safe decoding is the default; pass false for text produced by Base64Encode.
                return source.Base64UrlDecode();
            }
            return source.Base64Decode();
        }

        public static string ValueOrEmpty(this string nullOrEmpty) => nullOrEmpty ?? string.Empty;

        public static bool IsGuid(this string str)
        {
            // Guid.TryParse accepts several layouts, such as with or without hyphens and braces,
            // and null gives false.
            return Guid.TryParse(str, out _);
        }

        public static string FirstToLower(this string str)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            // Lowercasing uses the invariant culture here, while FirstToUpper below uses the
            // current culture.
            return str.Length switch
            {
                0 => str,
                1 => char.ToLowerInvariant(str[0]).ToString(),
                _ => char.ToLowerInvariant(str[0]) + str.Substring(1)
            };
        }

        public static string FirstToUpper(this string str, bool restToLower = false)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            // With restToLower, hELLO becomes Hello; without it, hELLO becomes HELLO.
            return str.Length switch
            {
                0 => string.Empty,
                1 => str.ToUpper(),
                _ => str[0].ToString().ToUpper() + (restToLower ? str.Substring(1).ToLower() : str.Substring(1))
            };
        }

        public static bool IsNullOrEmpty(this string str) => string.IsNullOrEmpty(str);

        public static bool TryUriDateTimeDecode(this string source, out DateTime destination)
        {
            try
            {
                // Reads the pattern that DateTime.UrlSafe writes. The result has Kind Unspecified
                // even though that writer emits UTC, and a failure leaves DateTime.MinValue.
                destination = DateTime.ParseExact(source, "yyyy-MM-ddTHHmmss", CultureInfo.InvariantCulture);
                return true;
            }
            catch (FormatException)
            {
                destination = DateTime.MinValue;
                return false;
            }
        }

        public static string Join(this IEnumerable<string> strings, string separator)
            => string.Join(separator, strings);
        
        public static string ReplaceRepeatedly(this string str, string oldValue, string newValue)
        {
            if (str == null)
            {
                throw new ArgumentNullException(nameof(str));
            }

            // Loops because one pass can leave new matches: replacing two spaces with one turns
            // three spaces into two, and a second pass turns them into one. newValue must not
            // contain oldValue or the loop never ends, and an empty oldValue makes Replace throw.
            while (str.Contains(oldValue))
            {
                str = str.Replace(oldValue, newValue);
            }
            return str;
        }


    }
}
