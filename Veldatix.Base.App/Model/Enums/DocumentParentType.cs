/*
 * Extendable enum whose public constructor lets any code define new parent types.
 */
namespace Veldatix.Base.App.Model.Enums
{
    public class DocumentParentType : ExtendableEnumBase
    {
        public DocumentParentType(string name) : base(name) {}
    }
}
