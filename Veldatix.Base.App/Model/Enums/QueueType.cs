using System;

namespace Veldatix.Base.App.Model.Enums
{
    /// <summary>
    /// Flags are powers of two, so values combine, e.g. High | Normal is 3.
    /// </summary>
    [Flags]
    public enum QueueType
    {
        /// <summary>
        /// Don't know what to do with this
        /// </summary>
        None = 0,

        /// <summary>
        /// Top priority for the archive to handle
        /// </summary>
        High = 1,

        /// <summary>
        /// Lower priority for the archive to handle
        /// </summary>
        Normal = 2,

        /// <summary>
        /// Don't send to the archive at all, store it in another database
        /// </summary>
        StatusLog = 4
    }
}
