/*
 * EPiServer initialization module that registers an AssemblyResourceProvider as a virtual path
 * provider at startup. ModuleDependency makes the Shell initialization module run first, and
 * uninitialize and preload do nothing.
 */
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using EPiServer.Web.Hosting;

namespace Jalrelix.EPiServer.UI
{
    [ModuleDependency(typeof(global::EPiServer.Shell.InitializationModule))]
    public class AssemblyResourceProviderRegistrationModule : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
            GenericHostingEnvironment.Instance.RegisterVirtualPathProvider(new AssemblyResourceProvider());
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }
    }
}
