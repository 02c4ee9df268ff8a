/*
 * A string-named feature key with predefined instances; ToString returns the name. Equals is not
 * overridden, so two instances compare by reference, not by name.
 */
namespace Veldatix.Base.Shared.Model.Enums
{
    public class FeatureIdentifier
    {
        private readonly string _name;

        public FeatureIdentifier(string name)
        {
            _name = name;
        }

        /// <summary>
        /// A new FeatureIdentifier("Base") is a different object from Base, so comparisons go
        /// through these fields or through ToString.
        /// </summary>
        public static FeatureIdentifier Undefined = new FeatureIdentifier("Undefined");
        public static FeatureIdentifier Base = new FeatureIdentifier("Base");
        public static FeatureIdentifier GapBase = new FeatureIdentifier("GapBase");
        public static FeatureIdentifier BaseProxyBackofficeAgnostic = new FeatureIdentifier("BaseProxyBackofficeAgnostic");
        public static FeatureIdentifier DocumentManagement = new FeatureIdentifier("DocumentManagement");
        public static FeatureIdentifier FieldLengths = new FeatureIdentifier("FieldLengths");
        public static FeatureIdentifier BusinessCentral = new FeatureIdentifier("BusinessCentral");

        public override string ToString()
        {
            return _name;
        }
    }
}
