using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Jalrelix.Helpers.Reflection
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The types in the assemblies that can be assigned to T, T itself included.
        /// </summary>
        public static IEnumerable<Type> AssignableTo<T>(this IEnumerable<Assembly> assemblies)
        {
            return assemblies.SelectMany(GetLoadableTypes).Where(x => typeof (T).IsAssignableFrom(x));
        }

        /// <summary>
        /// The assembly of T and the loaded assemblies that reference it.
        /// </summary>
        public static IEnumerable<Assembly> AssembliesWithReferenceToAssemblyOf<T>(this AppDomainAssemblyLocator locator)
        {
            var assembly = typeof (T).Assembly;
            var name = assembly.GetName().Name;
            return locator.GetAssemblies()
                .Where(x => x == assembly || x.GetReferencedAssemblies().Any(y => y.Name == name));
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(x => x != null);
            }
        }
    }
}
