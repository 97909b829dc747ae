using System;
using System.Collections.Generic;
using System.Linq;

namespace Jalrelix.Helpers.Reflection
{
    public static class TypeExtensions
    {
        /// <summary>
        /// Leaves out interfaces and abstract classes.
        /// </summary>
        public static IEnumerable<Type> Concrete(this IEnumerable<Type> types)
        {
            return types.Where(x => x.IsClass && !x.IsAbstract);
        }
    }
}
