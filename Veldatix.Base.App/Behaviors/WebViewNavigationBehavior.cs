/*
 * Forwards a WebView's navigation events to commands: Command when a navigation starts,
 * NavigatedCommand on success and FailureCommand for any other result. Each command runs only if
 * it can execute.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>Hands a web view's navigations to the view model: each new address, its failures and its ends.</summary>
    public class WebViewNavigationBehavior : Behavior<WebView>
    {
        public ICommand Command { get; set; }

        public ICommand FailureCommand { get; set; }

        public ICommand NavigatedCommand { get; set; }

        public IValueConverter Converter { get; set; }

        protected override void OnAttachedTo(WebView webView)
        {
            webView.Navigating += onNavigating;
            webView.Navigated += onNavigated;
        }

        protected override void OnDetachingFrom(WebView webView)
        {
            webView.Navigating -= onNavigating;
            webView.Navigated -= onNavigated;
        }

        private void onNavigating(object sender, WebNavigatingEventArgs e)
        {
            // With a Converter, its output is passed on; when there is no converter or it returns
            // null, the event's Url is passed instead.
            execute(Command, Converter?.Convert(e, typeof(string), null, null) ?? e.Url);
        }

        private void onNavigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success)
            {
                execute(NavigatedCommand, Converter?.Convert(e, typeof(string), null, null) ?? e.Url);
                return;
            }

            // Failures get the whole WebNavigatedEventArgs, so the handler can read the result
            // kind as well as the address.
            execute(FailureCommand, e);
        }

        private static void execute(ICommand command, object parameter)
        {
            if (command?.CanExecute(parameter) == true)
            {
                command.Execute(parameter);
            }
        }
    }
}
