/*
 * Removes every character except digits and '+', so "+49 (30) 12" becomes "+493012", then opens it
 * as a tel: URI if the launcher can; null or empty input does nothing.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Service.Other
{
    public static class CallPhoneService
    {
        public static void CallPhoneNumber(string phoneNumber)
        {
            if (string.IsNullOrEmpty(phoneNumber)) { return; }
            var cleanPhoneNumber = Regex.Replace(phoneNumber, @"[^\d+]", "");

            var uri = new Uri($"tel:{cleanPhoneNumber}");
            if (Launcher.CanOpenAsync(uri).Result)
            {
                Launcher.OpenAsync(uri);
            }
        }
    }
}
