/*
 * Holds one replication error: its data, sequence number, company name and error type.
 */
namespace Veldatix.Base.Shared.ReplicationObject.ReplicationObjects
{
    public class ReplicationMessageError
    {
        public string ErrorData { get; set; }
        public int SequenceNo { get; set; }
        public string CompanyName { get; set; }
        public string ErrorType { get; set; }
    }
}
