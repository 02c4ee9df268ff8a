using System;

namespace Veldatix.Base.App.Model.Enums
{
    [Flags]
    public enum InsertOptions
    {
        None = 0,
        SetModificationStatus = 1,
        UpdateIdx = 2
    }
}
