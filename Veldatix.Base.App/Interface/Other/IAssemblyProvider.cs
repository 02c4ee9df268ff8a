/*
 * Supplies base and app resource assemblies, plus a flag for whether the app assemblies can be
 * obtained.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Veldatix.Base.App.Interface.Other
{
    public interface IAssemblyProvider
    {
        bool CanObtainAppAssemblies { get; }
        IEnumerable<Assembly> GetBaseResourceAssemblies();
        IEnumerable<Assembly> GetAppResourceAssemblies();
    }
}
