namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ApplicationStatusType
    {
        Open = 0,
        Released = 1,
        Approved = 2,
        Closed = 3,
        Cancelled = 7
    }
}
