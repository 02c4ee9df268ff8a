using System.Runtime.Serialization;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.Shared.Model.Enums
{
    /// <summary>
    /// The app reads these states under its own names too: unchanged since the last replication
    /// (None, Unmodified, NotModified, Pristine, NotYetModified, Original) and changed on the device,
    /// to be sent (New, Modified, ModifiedLocal, ModifiedOffline, PossiblyModified).
    /// </summary>
    [DataContract]
    public enum ModificationStatus
    {
        [EnumMember]
        Replicated = 0,
        [EnumMember]
        Added = 1,
        [EnumMember]
        Updated = 2,
        [EnumMember]
        Deleted = 3,
        [EnumMember]
        Client_Conflict = 4,
        [EnumMember]
        Server_Conflict = 5,

        /// <summary>
        /// None is Replicated (0), which is also the default of an unset status.
        /// </summary>
        None = Replicated,
        Unmodified = Replicated,
        NotModified = Replicated,
        Pristine = Replicated,
        NotYetModified = Replicated,
        Original = Replicated,

        /// <summary>
        /// New maps to Updated, not Added, so a record marked New reads and compares as an update.
        /// </summary>
        New = Updated,
        Modified = Updated,
        ModifiedLocal = Updated,
        ModifiedOffline = Updated,
        PossiblyModified = Updated
    }
}
