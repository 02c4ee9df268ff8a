/*
 * Declares breadcrumb handling: Push and PushAndGetPath hand back a Guid, which Remove and
 * UpdateAndGetPath later take, and GetPath returns a string.
 */
using System;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IBreadcrumbService
    {
        Guid Push(string name, string title);
        void Remove(Guid id);
        void Clear();
        string GetPath();
        (Guid breadcrumbId, string title) PushAndGetPath(string name, string title);
        string UpdateAndGetPath(Guid id, string title);
    }
}
