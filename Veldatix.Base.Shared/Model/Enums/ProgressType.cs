namespace Veldatix.Base.Shared.Model.Enums
{
    /// <summary>
    /// The progress of a queue item. The message queue reports it under the names of what happened
    /// (ItemProcessed, ProcessingItem, ItemSucceeded, UpdateItem); the progress reporter and its
    /// translations read it under the names of the state it leads to.
    /// </summary>
    public enum ProgressType
    {
        None = 0,
        InQueue = 1,
        Sending = 2,
        Processing = 3,
        Error = 4,
        Success = 5,
        Removed = 6,

        AddedToQueue = None,
        Retry = InQueue,
        WillBeProcesed = Sending,
        Processed = Success,

        /// <summary>
        /// These map to None and Removed, not to the nearby states; ItemSucceeded equals Removed,
        /// not Success.
        /// </summary>
        ItemProcessed = None,
        ProcessingItem = None,
        UpdateItem = None,
        ItemSucceeded = Removed
    }
}
