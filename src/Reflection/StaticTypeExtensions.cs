/*
 * Reports whether Type.GetType resolves a name. It returns false both when the type is not found
 * and when the lookup throws, for example on a null name.
 */
using System;

namespace Jalrelix.EPiServer.Reflection
{
    public static class StaticTypeExtensions
    {
        public static bool Exists(string typeName)
        {
            try
            {
                return Type.GetType(typeName, /* throwOnError */ false) != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
