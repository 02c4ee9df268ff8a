namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ApplicationStatusType
    {
        Open = 0,
        Released = 1,
        Approved = 2,
        Closed = 3,
        Cancelled = 7,
        // Names the app uses: a new application is open, and reviewed and posted (released) by the user while open;
        // one the backend asks a quotation for comes back open (the backend has no other status for it) and is sent again.
        New = Open,
        Created = Open,
        InReview = Open,
        Posted = Released,
        InQuotation = Open,
        /// <summary>
        /// Rejected equals InQuotation and so Open: a switch cannot have two of these as cases, and
        /// ToString may give any of the names.
        /// </summary>
        Rejected = InQuotation
    }
}
