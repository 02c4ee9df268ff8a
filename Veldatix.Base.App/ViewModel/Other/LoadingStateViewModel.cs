/*
 * Holds the loading and pull-to-refresh flags a page binds to, linking them so one loading signal
 * drives the rest. Setting IsSomethingLoading starts the activity indicator unless a refresh is
 * already showing, and a running indicator disables pulling; clearing it stops both. Whether the
 * pull-to-refresh hint is shown is stored per page in preferences and set to hidden when a load
 * starts, and on UWP pull-to-refresh is off throughout.
 */
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Prism.Mvvm;
using Xamarin.Essentials.Interfaces;

namespace Veldatix.Base.App.ViewModel.Other
{
    public class LoadingStateViewModel : BindableBase, ILoadingStateViewModel
    {
        private readonly IPreferences _preferences;

        /// <summary>
        /// Captured once at construction; if the hint was hidden then, the setter below never
        /// raises a change.
        /// </summary>
        private readonly bool _initialIsPullToRefreshIndicatorVisible;
        private readonly string _pageName;

        public LoadingStateViewModel(IPreferences preferences, bool isUwp, string pageName)
        {
            IsUwp = isUwp;
            _isListviewPullToRefreshEnabled = !IsUwp;
            _preferences = preferences;
            _pageName = pageName;
            _initialIsPullToRefreshIndicatorVisible = getIsPullToRefreshVisible();
        }

        public bool IsUwp { get; }

        public bool IsPullToRefreshIndicatorVisible
        {
            // Read from preferences on every get, so it follows the stored per-page value.
            get => getIsPullToRefreshVisible();
            set
            {
                // The assigned value is discarded; setting only makes bindings re-read the getter.
                if (IsUwp || !_initialIsPullToRefreshIndicatorVisible) return;
                RaisePropertyChanged(nameof(IsPullToRefreshIndicatorVisible));
            }
        }

        private bool getIsPullToRefreshVisible()
        {
            // With no page name the hint counts as visible on every platform except UWP.
            return !IsUwp && (_pageName == null || _preferences.GetIsPullToRefreshVisible(_pageName));
        }

        private bool _isSomethingLoading;
        public bool IsSomethingLoading { get => _isSomethingLoading; set => setIsSomethingLoading(value); }

        /// <summary>
        /// This is used when doing pull to refresh because it will hide the toggle
        /// whereas IsListviewPullToRefreshEnabled will turn off the ability to pull
        /// which is not what we want to do.
        /// </summary>
        private bool _isListviewRefreshing;
        public bool IsListviewRefreshing { get => _isListviewRefreshing; set => setIsListviewRefreshing(value); }

        private bool _isActivityIndicatorRunning;
        public bool IsActivityIndicatorRunning { get => _isActivityIndicatorRunning; set => setIsActivityIndicatorRunning(value); }

        private bool _isListviewPullToRefreshEnabled;
        public bool IsListviewPullToRefreshEnabled { get => _isListviewPullToRefreshEnabled; set => setIsListviewPullToRefreshEnabled(value); }

        private void setIsSomethingLoading(bool value)
        {
            _isSomethingLoading = value;
            if (value)
            {
                // A pull-to-refresh already shows its own spinner, so the activity indicator is
                // only started when neither is running.
                if (!IsListviewRefreshing && !IsActivityIndicatorRunning)
                {
                    IsActivityIndicatorRunning = true;
                }
                if (_pageName != null)
                {
                    // Stores the hint as hidden for this page before notifying, so the getter then
                    // reads the new value.
                    _preferences.SetIsPullToRefreshVisible(_pageName, false);
                }
                IsPullToRefreshIndicatorVisible = false;
            }
            else
            {
                IsListviewRefreshing = false;
                IsActivityIndicatorRunning = false;
            }
        }

        private void setIsListviewRefreshing(bool value)
        {
            if (IsUwp) return;
            SetProperty(ref _isListviewRefreshing, value);
        }

        private void setIsActivityIndicatorRunning(bool value)
        {
            SetProperty(ref _isActivityIndicatorRunning, value);
            // A running activity indicator turns off pulling, and stopping it turns pulling back
            // on.
            IsListviewPullToRefreshEnabled = !value;
        }

        private void setIsListviewPullToRefreshEnabled(bool value)
        {
            SetProperty(ref _isListviewPullToRefreshEnabled, value);
        }
    }
}
