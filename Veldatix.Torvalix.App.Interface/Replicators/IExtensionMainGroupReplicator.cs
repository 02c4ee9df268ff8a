/*
 * Declares a single flush of extension main groups from a ProjectDataComposite, scoped by a
 * nullable project id.
 */
using System;
using Veldatix.Torvalix.App.Model.Models;

#pragma warning disable 108, 114

namespace Veldatix.Torvalix.App.Interface.Replicators
{
    public interface IExtensionMainGroupReplicator
    {
        void FlushExtensionMainGroups(
            Guid? projectIdRefresh,
            ProjectDataComposite projectDataComposite);
    }
}
