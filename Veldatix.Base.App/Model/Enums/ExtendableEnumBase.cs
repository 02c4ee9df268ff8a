/*
 * Base for open, string-named enums: ToString returns Name, and equality stays reference-based
 * unless a subclass overrides it.
 */
namespace Veldatix.Base.App.Model.Enums
{
    public class ExtendableEnumBase
    {
        public readonly string Name;

        protected ExtendableEnumBase(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
