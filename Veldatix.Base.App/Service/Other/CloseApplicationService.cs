/*
 * Closes the app by finishing the held activity and those below it in its task (FinishAffinity),
 * first setting IsRequested, which stays true afterwards.
 */
using Android.App;
using Veldatix.Base.App.Interface.Services;

namespace Veldatix.Base.App.Service.Other
{
    public class CloseApplicationService : ICloseApplicationService
    {
        private readonly Activity _activity;

        public CloseApplicationService(Activity activity)
        {
            _activity = activity;
        }

        public bool IsRequested { get; private set; }

        public void CloseApplication()
        {
            IsRequested = true;
            _activity.FinishAffinity();
        }
    }
}
