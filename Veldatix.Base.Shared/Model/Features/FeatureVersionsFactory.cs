/*
 * Finds the version this app lists for a feature. A subclass supplies the list through
 * GetAppFeatureVersions, which runs once, on the first lookup, and is then cached. An entry
 * matches when its Id's ToString equals featureId; the first match wins, and null comes back when
 * none matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veldatix.Base.Shared.Model.Features
{
    public abstract class FeatureVersionsFactory : IFeatureVersionsFactory
    {
        private List<FeatureVersion> _featureVersions;

        protected abstract List<FeatureVersion> GetAppFeatureVersions();

        public FeatureVersion GetFeatureVersion(string featureId)
        {
            _featureVersions ??= GetAppFeatureVersions();
            return _featureVersions.FirstOrDefault(x => x.Id.ToString() == featureId);
        }
    }
}
