/*
 * Identifies a link target by an integer type and untyped key values.
 */
namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects.Extensions
{
    public class LinkIdentifier
    {
        public int LinkedToType { get; set; }
        public object[] KeyValues { get; set; }
    }
}
