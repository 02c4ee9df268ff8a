/*
 * Checks text typed into a decimal field against the region culture and returns the accepted text,
 * or falls back to the previous value or a minimum. Comma and dot are both treated as the
 * culture's decimal separator. Partial entries such as "-" or "," pass through so typing can
 * continue, and values above MaxNavValue are rejected.
 */
using System;
using Veldatix.Base.App.Interface.Services;
using System.Linq;
using System.Globalization;

namespace Veldatix.Base.App.Service.Other
{
    public class LocalizedDecimalValidator : ILocalizedDecimalValidator
    {
        public static readonly decimal MaxNavValue = 999999999999;
        private string _numberDecimalSeparator;
        /// <summary>
        /// Static, so the ILocalize passed to the most recently constructed instance is shared by
        /// all instances, including those built with the parameterless constructor.
        /// </summary>
        private static ILocalize _localize;
        public LocalizedDecimalValidator()
        {
        }

        public LocalizedDecimalValidator(ILocalize localize)
        {
            _localize = localize;
        }

        /// <summary>
        /// Cached per instance on first use.
        /// </summary>
        private string numberDecimalSeparator => _numberDecimalSeparator 
            ?? (_numberDecimalSeparator = Localize.RegionCultureInfo.NumberFormat.NumberDecimalSeparator);


        public ILocalize Localize => _localize;


        public string Validate(string newValue, string oldValue)
        {            
            if (newValue == null)
            {
                return null;
            }
            
            // valid decimal of zero to nine as string, or string is empty "" or local decimal separator "." (will treat "." and "," both as decimal point)
            if (new string[] { "", "-", ".", ",", "-.", "-,", "-0" }.Contains(newValue))
            {
                return newValue;
            }

            var newQtyAsNumberDecimalSeparator = newValue.Replace(",", numberDecimalSeparator).Replace(".", numberDecimalSeparator);
            if (decimal.TryParse(newQtyAsNumberDecimalSeparator, NumberStyles.Any, Localize.RegionCultureInfo, out var newQty)
                && newQty <= MaxNavValue)
            {
                // A trailing separator is kept so the user can go on typing: in a culture using
                // ",", "12." becomes "12," and is returned as is, while "12,50" is reformatted
                // from the parsed value.
                newQtyAsNumberDecimalSeparator = newQtyAsNumberDecimalSeparator.EndsWith(numberDecimalSeparator)
                    ? newQtyAsNumberDecimalSeparator : newQty.ToString(Localize.RegionCultureInfo);
            }
            else
            {
                newQtyAsNumberDecimalSeparator = oldValue;
            }

            return newQtyAsNumberDecimalSeparator;
        }

        public string Validate(string newValue, string oldValue, decimal minValue)
        {
            // Partial entries accepted by the first overload, such as "-" or "", fail to parse
            // here, so with minValue 1 both "-" and "0" return "1".
            if(decimal.TryParse(Validate(newValue, oldValue), NumberStyles.Any, Localize.RegionCultureInfo, out var validatedValue) 
                && validatedValue >= minValue)
            {
                return newValue.EndsWith(numberDecimalSeparator) 
                    ? newValue
                    : validatedValue.ToString(Localize.RegionCultureInfo);
            }
            return minValue.ToString(Localize.RegionCultureInfo);
        }
    }
}
