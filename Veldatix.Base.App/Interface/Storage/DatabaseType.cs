/*
 * Flags that select one or more database stores.
 */
using System;

namespace Veldatix.Base.App.Interface.Storage
{
    [Flags]
    public enum DatabaseType
    {
        None = 0,
        Normal = 1,
        Blob = 1 << 1,
        EventLog = 1 << 2,
        /// <summary>
        /// 0x7 equals Normal | Blob | EventLog, that is 1 + 2 + 4.
        /// </summary>
        All = 0x7
    }
}
