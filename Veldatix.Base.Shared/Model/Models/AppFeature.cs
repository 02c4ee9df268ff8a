/*
 * Describes a feature: a string id, type, state and a version in three integer parts, which
 * FeatureVersionCalculator may lower in place.
 */
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.Shared.Model.Models
{
    public class AppFeature
    {
        public string Id { get; set; }
        public FeatureType Type { get; set; }
        public FeatureState State { get; set; }
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
        public int HotfixVersion { get; set; }
    }
}
