/*
 * Describes the running client: device id, manufacturer, model, device name and app version.
 * UserDataSender fills it for the PushClientInformation command and posts it. BecameDirty compares
 * the five values against an earlier copy.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.App.Model.Models
{
    public class ClientInformation : ModelBase
    {
        private string _deviceId;
        private string _manufacturer;
        private string _model;
        private string _name;
        private string _appVersion;

        public string DeviceId
        {
            get { return _deviceId; }
            set { SetProperty(ref _deviceId, value); }
        }
        public string Manufacturer
        {
            get { return _manufacturer; }
            set { SetProperty(ref _manufacturer, value); }
        }
        public string Model
        {
            get { return _model; }
            set { SetProperty(ref _model, value); }
        }
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        public string AppVersion
        {
            get { return _appVersion; }
            set { SetProperty(ref _appVersion, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<ClientInformation>(original);
            // Stops at the first value that differs and consults OtherwiseBecameDirty only when
            // all five match, so a change in DeviceId alone is enough to report dirty.
            return DeviceId != orig.DeviceId
                    || Manufacturer != orig.Manufacturer
                    || Model != orig.Model
                    || Name != orig.Name
                    || AppVersion != orig.AppVersion
                    || OtherwiseBecameDirty(orig); ;
        }
    }
}
