using System;

namespace Veldatix.Torvalix.App.Controls
{
    /// <summary>What a check box tells when it is checked or cleared.</summary>
    public class CheckedEventArgs : EventArgs
    {
        /// <summary>
        /// True when the box has just been checked, false when it was cleared.
        /// </summary>
        public bool Value { get; set; }
    }
}
