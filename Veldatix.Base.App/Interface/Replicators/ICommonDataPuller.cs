/*
 * Data puller that is also a named common-data item, with an optional flag.
 */
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Interface.Replicators
{
    public interface ICommonDataPuller : IDataPuller, ICommonDataItem
    {
        bool IsOptional { get; }
    }
}
