/*
 * Names the app's feature switches as shared, named identifiers built on the base identifier type.
 * The version factory below pairs each one with a version.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    /// <summary>
    /// Adds no members of its own; it only holds the app's named instances.
    /// </summary>
    public class FeatureIdentifier : Base.Shared.Model.Enums.FeatureIdentifier
    {
        /// <summary>
        /// The name is passed straight to the base type unchanged.
        /// </summary>
        public FeatureIdentifier(string name) : base(name)
        {
        }

        /// <summary>
        /// Each instance is made once, when the class is first used, and its string matches its
        /// field name.
        /// </summary>
        public static FeatureIdentifier TorvalixBase = new FeatureIdentifier("TorvalixBase");
        public static FeatureIdentifier TorvalixChecklists = new FeatureIdentifier("TorvalixChecklists");
        public static FeatureIdentifier TorvalixIssues = new FeatureIdentifier("TorvalixIssues");
        public static FeatureIdentifier TorvalixSettlementQuantities = new FeatureIdentifier("TorvalixSettlementQuantities");
        public static FeatureIdentifier TorvalixExtensions = new FeatureIdentifier("TorvalixExtensions");
        public static FeatureIdentifier TorvalixDocuments = new FeatureIdentifier("TorvalixDocuments");
        public static FeatureIdentifier TorvalixDeliveries = new FeatureIdentifier("TorvalixDeliveries");
        public static FeatureIdentifier TorvalixApplications = new FeatureIdentifier("TorvalixApplications");
    }
}
