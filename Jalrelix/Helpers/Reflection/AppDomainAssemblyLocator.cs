using System;
using System.Collections.Generic;
using System.Reflection;

namespace Jalrelix.Helpers.Reflection
{
    /// <summary>
    /// Finds the assemblies loaded in the current application domain.
    /// </summary>
    public class AppDomainAssemblyLocator
    {
        public IEnumerable<Assembly> GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }
    }
}
