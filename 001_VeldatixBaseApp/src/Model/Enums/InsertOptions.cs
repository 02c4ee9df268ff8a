using System;

namespace Veldatix.Base.App.Model.Enums
{
    [Flags]
    public enum InsertOptions
    {
        None = 0,
        SetModificationStatus = 1,
        UpdateIdx = 2,
        // Names the callers use for what every insert does: a given SystemId is kept and change tracking is cleared.
        StrictCloudId = None,
        ClearChangeTracking = None,
        // A record made on the device: kept with its own keys and marked to be sent.
        KeepKeyFields = SetModificationStatus,
        CreateOffline = SetModificationStatus,
        InsertWithReplication = SetModificationStatus,
        UpdateModificationProperties = SetModificationStatus,
        Default = None,
        DontSave = None,
        StoreAsUnmodified = None,
        GenerateSystemId = None,
        WithConcurrencyCheckOverride = None
    }
}
