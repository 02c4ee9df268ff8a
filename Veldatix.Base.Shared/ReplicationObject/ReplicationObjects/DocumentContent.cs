/*
 * Pairs a document number with the document's raw content bytes.
 */
namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public class DocumentContent
    {
        public string DocumentNo { get; set; }
        public byte[] Content { get; set; }
    }
}
