using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Torvalix.App.Images
{
    /// <summary>An image embedded in this app, named in XAML by its resource name.</summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        /// <summary>
        /// The image is looked up only in this assembly, so Source must be the full embedded
        /// resource name. A null Source gives null.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
            => Source == null ? null : ImageSource.FromResource(Source, typeof(ImageResourceExtension).Assembly);
    }
}
