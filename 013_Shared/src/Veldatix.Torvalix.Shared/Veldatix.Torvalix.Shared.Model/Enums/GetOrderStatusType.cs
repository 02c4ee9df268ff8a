namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum GetOrderStatusType
    {
        Open = 0,
        Released = 1,
        Posted = 4,
        // Names the app uses: a get order is gathered while open and submitted by posting it.
        Gathering = Open,
        Submitted = Posted
    }
}
