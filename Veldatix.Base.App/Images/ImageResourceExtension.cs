/*
 * A XAML markup extension, also callable from code, that turns a short or full name into an
 * ImageSource for an embedded PNG resource. On first use it resolves an assembly provider and
 * caches, in static lists built under a lock, every manifest resource ending in .png from the app
 * and base assemblies, plus a combined list with base entries first. Base picks the list searched:
 * true means base, false means app, and null means both. With FullyQualified set, the name must
 * equal a resource name, ignoring case, or an exception is thrown; otherwise a suffix match is
 * used and the first hit is returned, or null if there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Service.Other;
using Veldatix.Base.Shared.Model.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Veldatix.Base.App.Images
{
    /// <summary>
    /// Lets XAML give the resource name without writing Source=.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; } = default!;
        public bool? Base { get; set; }
        public bool FullyQualified { get; set; }

        /// <summary>
        /// Passes a null service provider, which ProvideValue never reads.
        /// </summary>
        public static ImageSource GetImageSource(string resourceName, bool? isBase = null, bool fullyQualified = false)
        {
            return new ImageResourceExtension
            {
                Base = isBase,
                FullyQualified = fullyQualified,
                Source = resourceName
            }.ProvideValue(null!)!;
        }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            // An empty Source returns null before the resource cache is built or searched.
            if (Source.IsNullOrEmpty())
            {
                return null!;
            }

            init();

            if (FullyQualified)
            {
                var searcheableResources = getSearcheableResources(Base);
                // Exact, case-insensitive match on the full manifest name.
                var resource = searcheableResources.FirstOrDefault(x => x.ResourceName.Equals(Source, StringComparison.InvariantCultureIgnoreCase));

                if (resource == null)
                {
                    // An unmatched full name throws, whereas an unmatched short name returns null.
                    throw new ArgumentNullException(getResourceNotFoundMessage(Source));
                }

                return ImageSource.FromResource(resource.ResourceName, resource.Assembly)!; ;
            }

            var sourceResources = getSearcheableResources(Base);
            // Example: "logo" matches "App.Images.logo.png" through the extensionless suffix
            // ".logo", and "logo.png" matches it through ".logo.png".
            var resources = sourceResources.Where(resourceIdentifier => matchesResourceIdentifier(Source, resourceIdentifier)).ToList();

            // Several matches are not an error: the first in list order wins, and in the combined
            // list base assemblies come before app ones.
            switch (resources.Count)
            {
                case 0: return null!;
                case 1:
                    var resource = resources.First();
                    return ImageSource.FromResource(resource.ResourceName, resource.Assembly)!;
                default:
                    var resourceFirst = resources.First();
                    return ImageSource.FromResource(resourceFirst.ResourceName, resourceFirst.Assembly)!;
            }
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ((IMarkupExtension<ImageSource>)this).ProvideValue(serviceProvider);
        }

        private static readonly object _lock = new object();
        private static bool _isInit;
        private static bool _isConsumerImplemented;

        private static List<ResourceIdentifier> _appResources = default!;
        private static List<ResourceIdentifier> _baseResources = default!;
        private static List<ResourceIdentifier> _allResources = default!;

        /// <summary>
        /// The check outside the lock skips locking once the cache is built; the check inside stops
        /// a thread that waited on the lock from building it again.
        /// </summary>
        private static void init()
        {
            if (_isInit)
            {
                return;
            }

            lock (_lock)
            {
                if (_isInit)
                {
                    return;
                }

                var assemblyProvider = Application.Current.Resolve<IAssemblyProvider>();

                _isConsumerImplemented = assemblyProvider!.CanObtainAppAssemblies;

                _appResources = initResourceList(assemblyProvider.GetAppResourceAssemblies(), false);
                _baseResources = initResourceList(assemblyProvider.GetBaseResourceAssemblies(), true);
                // Base entries are placed first, so they win ties when both sets are searched.
                _allResources = _baseResources.Concat(_appResources).ToList();

                _isInit = true;
            }
        }

        private static List<ResourceIdentifier> initResourceList(IEnumerable<Assembly> assemblies, bool isBase)
        {
            var resources = new List<ResourceIdentifier>();
            foreach (var assembly in assemblies)
            {
                // Only names ending in .png, in any case, are kept, so other embedded files can
                // never be returned.
                resources.AddRange(assembly.GetManifestResourceNames().Where(resourceName => resourceName.EndsWith(".png", StringComparison.InvariantCultureIgnoreCase)).Select(res => new ResourceIdentifier(assembly, isBase, res)));
            }

            return resources;
        }

        private static bool matchesResourceIdentifier(string resource, ResourceIdentifier resourceIdentifier)
        {
            // Matches the whole name, a dot-separated suffix of it, or a dot-separated suffix of
            // the name without its extension, all ignoring case.
            return resourceIdentifier.ResourceName.Equals(resource, StringComparison.InvariantCultureIgnoreCase)
                || resourceIdentifier.ResourceName.EndsWith("." + resource, StringComparison.InvariantCultureIgnoreCase)
                || resourceIdentifier.ExtensionlessResourceName.EndsWith("." + resource, StringComparison.InvariantCultureIgnoreCase);
        }

        private static string getResourceNotFoundMessage(string resourceName)
        {
            // The hint about the provider registration is appended only when the provider reports
            // it cannot obtain app assemblies.
            return "Could not find '" + resourceName + "' in the provided assemblies. " + (_isConsumerImplemented ? "" : "Did you forget to override the assemblyprovider registration?");
        }

        private static IEnumerable<ResourceIdentifier> getSearcheableResources(bool? baseOnly)
        {
            if (baseOnly.HasValue)
            {
                return baseOnly.GetValueOrDefault() ? _baseResources : _appResources;
            }

            return _allResources;
        }

        private class ResourceIdentifier
        {
            public readonly bool IsBase;
            public readonly Assembly Assembly;
            public readonly string ResourceName;
            public readonly string ExtensionlessResourceName;

            public ResourceIdentifier(Assembly assembly, bool isBase, string resourceName)
            {
                Assembly = assembly;
                ResourceName = resourceName;
                // "A.B.logo.png" becomes "A.B.logo"; every kept name ends in .png, so a dot is
                // always found.
                ExtensionlessResourceName = resourceName[..resourceName.LastIndexOf('.')];
                IsBase = isBase;
            }
        }
    }
}
