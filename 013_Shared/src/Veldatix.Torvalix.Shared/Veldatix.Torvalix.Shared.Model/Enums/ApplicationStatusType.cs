namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ApplicationStatusType
    {
        Open = 0,
        Released = 1,
        Approved = 2,
        Closed = 3,
        Cancelled = 7,
        // Names the app uses: a new application is open and one released is in review.
        New = Open,
        Created = Open,
        InReview = Released,
        InQuotation = 4,
        Rejected = 5,
        Posted = 6
    }
}
