/*
 * XAML markup extension whose Text, which can be written as its content, is a resource key.
 * ProvideValue returns that key's text from the shared EmbeddedResources, or an empty string when
 * Text is empty.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Service.Localization
{
    [ContentProperty ("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        private static readonly EmbeddedResources _res = EmbeddedResources.Instance;

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return _res.Get(Text);
        }
    }
}
