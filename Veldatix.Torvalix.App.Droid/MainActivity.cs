/*
 * Hosts the Forms app and receives its deep links, from an https login path and from a custom
 * scheme with three hosts. A link present at launch reaches the app as the intentData navigation
 * parameter. Because the activity is single-task, later links arrive through OnNewIntent and go to
 * ProcessIntent on the running app.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Hardware;
using Android.OS;
using Android.Views;
using Android.Widget;
using Veldatix.Base.App.Droid;
using Prism.Ioc;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.Android;
using Veldatix.Torvalix.App.Droid.Services;
using Veldatix.Base.App;

namespace Veldatix.Torvalix.App.Droid
{
    [Activity(Label = "@string/ApplicationName", Icon = "@drawable/appIcon", Exported = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, LaunchMode = Android.Content.PM.LaunchMode.SingleTask)]
    [IntentFilter(
       new[] { Android.Content.Intent.ActionView },
       Categories = new[]
       {
            Android.Content.Intent.CategoryBrowsable,
            Android.Content.Intent.CategoryDefault
       },
       DataScheme = "https",
       DataHost = "torvalix.example",
       DataPathPrefixes = new[] { "/login" })]
    [IntentFilter(
     new[] { Android.Content.Intent.ActionView },
     Categories = new[] {
            Intent.CategoryBrowsable,
            Intent.CategoryDefault
     },
     DataScheme = "veldatix.torvalix",
      DataHosts = new[]{
            "login",
            "callbackLogin",
            "callbackLogout"
      },
        AutoVerify = true )]
	public class MainActivity : ActivityBase
	{
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Resizes the window when the keyboard opens, so focused inputs stay in view.
            this.Window.SetSoftInputMode(SoftInput.AdjustResize);
            // The tab and toolbar layouts are set before base.OnCreate so they are in place when
            // it runs.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            base.OnCreate(savedInstanceState);
        }

        public override void OnBackPressed()
        {
            // Open popups take the back press first; the callback runs the normal back navigation
            // only when no popup handles it.
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }

        protected override void OnNewIntent(Intent intent)
        {
            var uri = intent?.DataString;

            // Intents that carry no data are ignored.
            if (uri != null)
            {
                AppBase.Instance.ProcessIntent(uri);
            }
        }

        protected override AppBase CreateAppInstance()
        {
            // Get the URI from the intent
            var uri = this.Intent?.Data;
            // Without a launch URI the app still gets a parameter set, but an empty one.
            var arguments = uri != null ? new Prism.Navigation.NavigationParameters { { "intentData", uri.ToString() } } : new Prism.Navigation.NavigationParameters();

            // Create the app
            return new App(new PlatformInitializer(this), arguments);
        }

        protected override void OnDestroy()
		{
			base.OnDestroy();			
			// Clears the Prism container after teardown, so the next app instance does not reuse
			// this one's container.
			ContainerLocator.ResetContainer();
		}
	}
}
