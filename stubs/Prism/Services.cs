// Stand-in for Prism (not the library): the device, page dialog and dialog services. Page dialogs go
// through the Xamarin.Forms stand-in's page dialogs; a dialog is opened with its parameters and closes
// when it asks to, handing its result to the caller.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.AppModel
{
    public enum RuntimePlatform
    {
        Unknown,
        Android,
        iOS,
        UWP
    }
}

namespace Prism.Services
{
    using Prism.AppModel;

    public interface IDeviceService
    {
        string DeviceRuntimePlatform { get; }

        RuntimePlatform RuntimePlatform { get; }

        void BeginInvokeOnMainThread(Action action);
    }

    public class DeviceService : IDeviceService
    {
        public string DeviceRuntimePlatform => Device.RuntimePlatform;

        public RuntimePlatform RuntimePlatform =>
            Enum.TryParse(Device.RuntimePlatform, out RuntimePlatform platform) ? platform : RuntimePlatform.Unknown;

        public void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }

    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        private static Page page => Application.Current?.MainPage ?? new ContentPage();

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => page.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => page.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
            => page.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
    }
}

namespace Prism.Services.Dialogs
{
    public interface IDialogParameters : IParameters
    {
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        Exception Exception { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        public Exception Exception { get; set; }

        public IDialogParameters Parameters { get; set; }
    }

    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        event Action<IDialogParameters> RequestClose;
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    public class DialogService : IDialogService
    {
        private static readonly Dictionary<string, Type> _dialogs = new Dictionary<string, Type>();
        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container;
        }

        /// <summary>The dialogs open now.</summary>
        public List<View> OpenDialogs { get; } = new List<View>();

        /// <summary>
        /// Views are kept in this static table, which every DialogService shares, rather than being
        /// registered in the container by name as in Prism. A name never registered makes
        /// ShowDialog throw KeyNotFoundException, and that exception reaches the callback as the
        /// result's Exception.
        /// </summary>
        internal static void Register(string name, Type view)
        {
            lock (_dialogs)
            {
                _dialogs[name] = view;
            }
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            try
            {
                Type viewType;
                lock (_dialogs)
                {
                    viewType = _dialogs[name];
                }

                var view = (View)_container.Resolve(viewType);
                var viewModelType = Prism.Mvvm.ViewModelLocationProvider.GetViewModelType(viewType);
                if (viewModelType != null)
                {
                    view.BindingContext = _container.Resolve(viewModelType);
                }

                var dialogAware = view.BindingContext as IDialogAware ?? view as IDialogAware
                                  ?? throw new InvalidOperationException($"The dialog '{name}' is not IDialogAware.");

                void requestClose(IDialogParameters closeParameters)
                {
                    if (!dialogAware.CanCloseDialog())
                    {
                        return;
                    }

                    dialogAware.RequestClose -= requestClose;
                    OpenDialogs.Remove(view);
                    dialogAware.OnDialogClosed();
                    callback?.Invoke(new DialogResult { Parameters = closeParameters ?? new DialogParameters() });
                }

                dialogAware.RequestClose += requestClose;
                dialogAware.OnDialogOpened(parameters ?? new DialogParameters());
                // Prism shows the dialog's view in a popup over the current page, but this stub
                // shows nothing. The view is only held in OpenDialogs until its RequestClose
                // passes CanCloseDialog.
                OpenDialogs.Add(view);
            }
            catch (Exception exception)
            {
                callback?.Invoke(new DialogResult { Exception = exception, Parameters = new DialogParameters() });
            }
        }
    }

    public static class IDialogServiceExtensions
    {
        public static Task<IDialogResult> ShowDialogAsync(this IDialogService dialogService, string name, IDialogParameters parameters = null)
        {
            var completion = new TaskCompletionSource<IDialogResult>();
            dialogService.ShowDialog(name, parameters, result => completion.TrySetResult(result));
            return completion.Task;
        }
    }
}
