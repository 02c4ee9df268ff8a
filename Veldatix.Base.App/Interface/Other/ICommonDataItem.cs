/*
 * A named common-data item with a settable flag for whether it is replicated.
 */
namespace Veldatix.Base.App.Interface.Other
{
    public interface ICommonDataItem
    {
        string ItemsName { get; }
        bool ShouldBeReplicated { get; set; }
    }
}
