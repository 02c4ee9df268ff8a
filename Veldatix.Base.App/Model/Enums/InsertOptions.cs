using System;

namespace Veldatix.Base.App.Model.Enums
{
    /// <summary>
    /// Only two real bits exist; every other name is an alias. For example, StrictCloudId |
    /// KeepKeyFields is 3, and ORing an alias with its base changes nothing.
    /// </summary>
    [Flags]
    public enum InsertOptions
    {
        None = 0,
        SetModificationStatus = 1,
        UpdateIdx = 2,
        // Names the callers use for what every insert does: a given SystemId is kept and change tracking is cleared.
        ClearChangeTracking = None,
        // A record whose Idx its caller reads right after the insert (a signature and its points, to write their blobs;
        // a checklist template version, to number its lines).
        StrictCloudId = UpdateIdx,
        GenerateSystemId = UpdateIdx,
        // A record made on the device: kept with its own keys and marked to be sent (a new get order is kept on the device
        // until it is posted; a pinpoint is sent with its issue; a get-order line is sent with its get order).
        KeepKeyFields = SetModificationStatus,
        CreateOffline = SetModificationStatus,
        InsertWithReplication = SetModificationStatus,
        UpdateModificationProperties = SetModificationStatus,
        Default = SetModificationStatus,
        DontSave = SetModificationStatus,
        WithConcurrencyCheckOverride = SetModificationStatus,
        // A settlement line for a chosen quantity, before anything is recorded on it.
        StoreAsUnmodified = None
    }
}
