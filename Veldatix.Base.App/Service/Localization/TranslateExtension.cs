/*
 * XAML markup extension that turns its Text key into a localized string when the markup is
 * applied. ProvideValue hands Text to an IResources taken from the Prism container on first use,
 * or to a new EmbeddedResources when Application.Current is not a Prism application. An empty or
 * null key yields "".
 */
using System;
using Veldatix.Base.App.Interface.Services;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Veldatix.Base.App;

namespace Veldatix.Base.App.Service.Localization
{
    /// <summary>
    /// MarkupExtension used to set translations by key
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private IResources _res;

        private readonly PrismApplicationBase _prismApplicationBase;

        public TranslateExtension()
        {
            _prismApplicationBase = Application.Current as PrismApplicationBase;
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return embeddedResources.Get(Text);
        }

        private IResources embeddedResources
        {
            get
            {
                if (_res != null)
                    return _res;

                // Resolved lazily and kept for the life of this extension object.
                _res = _prismApplicationBase == null
                    ? new EmbeddedResources()
                    : _prismApplicationBase.Container.Resolve<IResources>();

                return _res;
            }
        }
    }
}
