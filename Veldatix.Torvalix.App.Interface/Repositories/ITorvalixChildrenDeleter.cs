/*
 * Declares deletion of an entity's children, given its nullable system id.
 */
using System;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface ITorvalixChildrenDeleter
    {
        void DeleteChildren(Guid? systemId);
    }
}
