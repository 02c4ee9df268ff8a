/*
 * Contract for finding the FeatureVersion listed for a feature id string.
 */
namespace Veldatix.Base.Shared.Model.Features
{
    public interface IFeatureVersionsFactory
    {
        FeatureVersion GetFeatureVersion(string featureId);
    }
}
