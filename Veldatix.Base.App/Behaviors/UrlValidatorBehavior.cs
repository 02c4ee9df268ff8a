using System;
using System.Threading.Tasks;
using Veldatix.Base.App.ViewModel.Interfaces.Other;
using Xamarin.Forms;

namespace Veldatix.Base.App.Behaviors
{
    /// <summary>Tells whether the server address of the entry it is attached to, once tested, is an absolute http(s) address.</summary>
    public class UrlValidatorBehavior : Behavior<Entry>, IUrlValidator
    {
        public bool IsValid { get; private set; }

        public Task ExecuteAsync(string url)
        {
            IsValid = Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
            // Completes synchronously.
            return Task.CompletedTask;
        }
    }
}
