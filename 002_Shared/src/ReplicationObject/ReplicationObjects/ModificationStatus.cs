using System.Runtime.Serialization;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.Shared.Model.Enums
{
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
        Server_Conflict = 5
    }
}
