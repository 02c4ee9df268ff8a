/*
 * Supplies the assemblies that hold resources: the base set is the Veldatix.Base.App assembly
 * loaded by name, and the app set is empty with CanObtainAppAssemblies false unless a subclass
 * overrides them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Veldatix.Base.App.Interface.Other;

namespace Veldatix.Base.App.Service.Other
{
    public class AssemblyProvider : IAssemblyProvider
    {
        public virtual bool CanObtainAppAssemblies => false;

        public IEnumerable<Assembly> GetBaseResourceAssemblies()
        {
            return new[]
            {
                Assembly.Load(new AssemblyName("Veldatix.Base.App"))
            };
        }

        public virtual IEnumerable<Assembly> GetAppResourceAssemblies()
        {
            return Enumerable.Empty<Assembly>();
        }
    }
}
