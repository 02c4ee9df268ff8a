// Stand-in for Xamarin.Forms (not the library): platform-specific settings, kept as plain values.
using System.Collections.Generic;

namespace Xamarin.Forms
{
    public interface IPlatformElementConfiguration<out TPlatform, out TElement>
        where TPlatform : PlatformConfiguration.IConfigPlatform where TElement : Element
    {
        TElement Element { get; }
    }

    internal class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
        where TPlatform : PlatformConfiguration.IConfigPlatform where TElement : Element
    {
        public PlatformElementConfiguration(TElement element)
        {
            Element = element;
        }

        public TElement Element { get; }
    }

    public partial class Page
    {
        public IPlatformElementConfiguration<T, Page> On<T>() where T : PlatformConfiguration.IConfigPlatform
        {
            // Makes a new configuration on every call, unlike Xamarin.Forms, which keeps one per
            // platform for the page; either way the wrapped page is the same, so the settings
            // still land on it.
            return new PlatformElementConfiguration<T, Page>(this);
        }
    }

    public partial class TabbedPage
    {
        public new IPlatformElementConfiguration<T, TabbedPage> On<T>() where T : PlatformConfiguration.IConfigPlatform
        {
            return new PlatformElementConfiguration<T, TabbedPage>(this);
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public interface IConfigPlatform
    {
    }

    public sealed class Android : IConfigPlatform
    {
    }

    public sealed class iOS : IConfigPlatform
    {
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    using FormsElement = Xamarin.Forms.TabbedPage;

    public enum WindowSoftInputModeAdjust
    {
        Pan,
        Resize,
        Unspecified
    }

    public static class Application
    {
        public static readonly BindableProperty WindowSoftInputModeAdjustProperty =
            BindableProperty.Create("WindowSoftInputModeAdjust", typeof(WindowSoftInputModeAdjust), typeof(Application), WindowSoftInputModeAdjust.Pan);

        public static void SetWindowSoftInputModeAdjust(BindableObject element, WindowSoftInputModeAdjust value)
        {
            element.SetValue(WindowSoftInputModeAdjustProperty, value);
        }
    }

    public static class TabbedPage
    {
        public static readonly BindableProperty IsSwipePagingEnabledProperty =
            BindableProperty.Create("IsSwipePagingEnabled", typeof(bool), typeof(TabbedPage), true);

        public static IPlatformElementConfiguration<Android, FormsElement> SetIsSwipePagingEnabled(
            this IPlatformElementConfiguration<Android, FormsElement> config, bool value)
        {
            config.Element.SetValue(IsSwipePagingEnabledProperty, value);
            return config;
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsElement = Xamarin.Forms.Page;

    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty =
            BindableProperty.Create("UseSafeArea", typeof(bool), typeof(Page), false);

        public static IPlatformElementConfiguration<iOS, FormsElement> SetUseSafeArea(
            this IPlatformElementConfiguration<iOS, FormsElement> config, bool value)
        {
            config.Element.SetValue(UseSafeAreaProperty, value);
            return config;
        }
    }
}
