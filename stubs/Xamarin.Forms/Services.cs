// Stand-in for Xamarin.Forms (not the library): the device, the dependency service, commands,
// image and web sources and the event arguments the app's code reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";
        public const string UWP = "UWP";

        /// <summary>The platform the app runs on: a phone on Android unless set.</summary>
        public static string RuntimePlatform { get; set; } = Android;

        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;

        /// <summary>The app's main thread; null runs main-thread work at once.</summary>
        public static SynchronizationContext MainThreadContext { get; set; }

        public static void BeginInvokeOnMainThread(Action action)
        {
            var context = MainThreadContext;
            if (context == null || context == SynchronizationContext.Current)
            {
                action();
                return;
            }

            context.Post(_ => action(), null);
        }

        /// <summary>
        /// Returns fixed sizes and ignores targetElementType and the platform, unlike
        /// Xamarin.Forms, where the platform's services choose the size for the element type.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 12;
                case NamedSize.Large:
                    return 18;
                default:
                    return 14;
            }
        }
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance
    }

    public static class DependencyService
    {
        private static readonly Dictionary<Type, Type> _implementations = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (_implementations)
            {
                _implementations[typeof(T)] = typeof(TImpl);
                _instances.Remove(typeof(T));
            }
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (_implementations)
            {
                // Only types added through Register are found here, while Xamarin.Forms also finds
                // implementations marked with the Dependency attribute in loaded assemblies; in
                // both, an unknown type gives null.
                if (!_implementations.TryGetValue(typeof(T), out var implementation))
                {
                    return null;
                }

                if (fetchTarget == DependencyFetchTarget.NewInstance)
                {
                    return (T)Activator.CreateInstance(implementation);
                }

                if (!_instances.TryGetValue(typeof(T), out var instance))
                {
                    instance = Activator.CreateInstance(implementation);
                    _instances[typeof(T)] = instance;
                }

                return (T)instance;
            }
        }
    }

    public class Command : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public Command(Action execute) : this(_ => execute())
        {
        }

        public Command(Action execute, Func<bool> canExecute) : this(_ => execute(), _ => canExecute())
        {
        }

        public Command(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public sealed class Command<T> : Command
    {
        /// <summary>
        /// Here a parameter of another type throws on the cast when executed, and CanExecute stays
        /// true; Xamarin.Forms' Command&lt;T&gt; skips such a parameter and reports false.
        /// </summary>
        public Command(Action<T> execute) : base(o => execute((T)o))
        {
        }
    }

    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };

        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = _ => Task.FromResult(stream()) };

        public static ImageSource FromResource(string resource, Assembly sourceAssembly = null)
        {
            sourceAssembly ??= Assembly.GetCallingAssembly();
            return new StreamImageSource { Resource = resource, Stream = _ => Task.FromResult(sourceAssembly.GetManifestResourceStream(resource)) };
        }

        /// <summary>
        /// Every string becomes a file source here; Xamarin.Forms turns an absolute URI that is not
        /// a file URI into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string source) => FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
    }

    public sealed class StreamImageSource : ImageSource
    {
        public Func<CancellationToken, Task<Stream>> Stream { get; set; }

        /// <summary>The embedded resource it streams, where it was made from one (the name a user's tap finds an image by).</summary>
        public string Resource { get; set; }
    }

    public abstract class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(string url) => new UrlWebViewSource { Url = url };
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public string Html { get; set; }
    }

    public class WebNavigationEventArgs : EventArgs
    {
        public WebNavigationEventArgs(WebViewSource source, string url)
        {
            Source = source;
            Url = url;
        }

        public WebViewSource Source { get; }

        public string Url { get; }
    }

    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
        public WebNavigatingEventArgs(WebViewSource source, string url) : base(source, url)
        {
        }

        public bool Cancel { get; set; }
    }

    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
        public WebNavigatedEventArgs(WebViewSource source, string url, WebNavigationResult result) : base(source, url)
        {
            Result = result;
        }

        public WebNavigationResult Result { get; }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }

        public string NewTextValue { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public object SelectedItem { get; }
    }

    public class ItemVisibilityEventArgs : EventArgs
    {
        public ItemVisibilityEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item)
        {
            Group = group;
            Item = item;
        }

        public object Group { get; }

        public object Item { get; }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }

        public bool IsFocused { get; }
    }

    /// <summary>Animations end at once: nothing renders.</summary>
    public static class ViewExtensions
    {
        public static Task<bool> ScaleTo(this VisualElement view, double scale, uint length = 250, Easing easing = null)
        {
            return Task.FromResult(true);
        }
    }

    public static class AnimationExtensions
    {
        /// <summary>
        /// Always false, since nothing is ever animated here.
        /// </summary>
        public static bool AnimationIsRunning(this VisualElement self, string handle) => false;
    }
}
