namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum GetOrderStatusType
    {
        /// <summary>
        /// Open is 0, so an order whose status was never set reads as Open.
        /// </summary>
        Open = 0,
        Posted = 4,
        // Names the app uses: a get order is gathered while open, submitted by posting it while still open, and released
        // (posted) once the backend has taken it.
        Gathering = Open,
        Submitted = Open,
        Released = Posted
    }
}
