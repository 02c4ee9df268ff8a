/*
 * Declares a setter that hands a CommonDataComposite to the implementing replicator and returns
 * nothing.
 */
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface ICommonDataCompositeReplicator
    {
        void SetCommonDataComposite(
            CommonDataComposite commonDataComposite);
    }
}
