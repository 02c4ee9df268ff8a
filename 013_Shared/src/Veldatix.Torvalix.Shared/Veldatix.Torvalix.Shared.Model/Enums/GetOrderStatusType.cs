namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum GetOrderStatusType
    {
        Open = 0,
        Posted = 4
    }
}
