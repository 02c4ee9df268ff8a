/*
 * Android implementation of the orientation service whose single method throws
 * NotImplementedException, with the guide address from Url embedded in the message, so Android
 * callers of GetOrientation get that exception.
 */
using System;
using Veldatix.Base.App.Interface.Enums;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Droid.Services
{
    public class OrientationService : IOrientationService
    {
        private const string Url = "https://developer.xamarin.com/guides/xamarin-forms/application-fundamentals/dependency-service/device-orientation/";

        //Not implemented yet for Android
        //See https://developer.xamarin.com/guides/xamarin-forms/application-fundamentals/dependency-service/device-orientation/ for implementation

        public DeviceOrientation GetOrientation()
        {
            throw new NotImplementedException($"This method has not been implemented for Droid yet. See {Url} for an implementation");
        }
    }
}
