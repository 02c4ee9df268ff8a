/*
 * Contract for lowering an AppFeature's version numbers in place to what the app knows.
 */
using Veldatix.Base.Shared.Model.Models;

namespace Veldatix.Base.Shared.Model.Features
{
    public interface IFeatureVersionCalculator
    {
        void ApplyVersion(AppFeature feature);
    }
}
