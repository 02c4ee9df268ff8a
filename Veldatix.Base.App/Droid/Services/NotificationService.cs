/*
 * Shows Android status-bar notifications and snackbar messages. The constructor takes the
 * notification manager from the given activity. On API 26 and later it also registers a
 * maximum-importance channel under the subclass's channel id, and all later notifications use that
 * channel. Each notification id is computed from the message text, so RemoveNotification must get
 * the same text that ShowNotification was given.
 */
using Android.App;
using Android.Content;

using Veldatix.Base.App.Interface.Services;
using Xamarin.Forms;
using System;
using System.Linq;
using System.Text;
using ApplicationContext = Xamarin.Essentials.Platform;
using Service = Veldatix.Base.App.Service.Other.IocExtensions;
using Google.Android.Material.Snackbar;

namespace Veldatix.Base.App.Droid.Services
{
    public abstract class NotificationServiceBase : INotificationService
	{
        private readonly Activity _context;
        private readonly NotificationManager _notificationManager;

        /// <summary>
        /// NotificationChannelId is read here, before any subclass constructor body runs, so an
        /// override must not depend on fields that the subclass sets in its constructor.
        /// </summary>
        protected NotificationServiceBase(Activity context)
        {
            _context = context;
            _notificationManager = _context.GetSystemService(Context.NotificationService) as NotificationManager;

            if ((int)Android.OS.Build.VERSION.SdkInt < 26)
            {
                return;
            }

            var channel = new NotificationChannel(NotificationChannelId, "toast", NotificationImportance.Max);
            _notificationManager.CreateNotificationChannel(channel);
        }

        public abstract int AndroidResourceId { get; }

        protected abstract string NotificationChannelId { get; }

        public void ShowNotification(string title, string message)
        {
            ShowNotification(title, message, false);
        }

        public void ShowNotification(string title, string message, bool persistent)
        {
            var bigTextStyle = new Notification.BigTextStyle();
            bigTextStyle.SetBigContentTitle(title);
            bigTextStyle.BigText(message);

            var mBuilder = new Notification.Builder(_context);
            // From API 26 the first builder is replaced by one bound to the channel, whose
            // importance takes the place of per-notification priority. Older versions keep the
            // first builder and set maximum priority instead.
            mBuilder = Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O ? new Notification.Builder(_context, NotificationChannelId) : mBuilder.SetPriority((int)NotificationPriority.Max);
            mBuilder = mBuilder.SetAutoCancel(!persistent)
                .SetStyle(bigTextStyle)
                .SetSmallIcon(AndroidResourceId)
                .SetContentTitle(title)
                .SetContentText(message);

            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
            {
                mBuilder = mBuilder.SetColor(2131230823)
                    .SetVisibility(Android.App.NotificationVisibility.Public);
            }

            var notification = mBuilder.Build();
            // Repeating the same text gives the same id, so Notify replaces the earlier
            // notification rather than adding a second one.
            var messageID = getId(message);
            _notificationManager.Notify(messageID, notification);
        }

        /// <summary>
        /// Uses the Activity resolved from the container for the current application, not the one
        /// given to the constructor. It anchors a long-lasting snackbar with a dismiss action to
        /// that activity's content root.
        /// </summary>
        public void ShowToastMessage(string text)
        {
            var activity = Service.Resolve<Activity>(Xamarin.Forms.Application.Current);
            var view = activity.FindViewById((int)Android.Resource.Id.Content);

            var snackBar = Snackbar.Make(view, text, Snackbar.LengthLong);
            snackBar.SetAction(Veldatix.Base.App.Service.Localization.EmbeddedResources.Instance.Dismiss, (x) =>
                {
                    snackBar.Dismiss();
                }).SetActionTextColor(-1);

            snackBar.Show();
        }

        public void RemoveNotification(string message)
        {
            int messageId = getId(message);
            _notificationManager.Cancel(messageId);
        }

        /// <summary>
        /// Sums the ASCII byte values of the text, with null counting as empty. For example, "AB"
        /// gives 65 + 66 = 131, and "BA" gets the same id.
        /// </summary>
        private static Int32 getId(string message)
        {
            return Encoding.ASCII.GetBytes(message ?? "").Sum(c => c);
        }
    }
}
