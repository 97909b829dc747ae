// Stand-in for the CMS host's start-up: finds the initializable modules in the given assemblies and
// initializes each after the modules it depends on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;
using EPiServer.Framework.Initialization;

namespace EPiServer.Framework
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependencyAttribute : Attribute
    {
        public ModuleDependencyAttribute(params Type[] dependencies)
        {
            Dependencies = dependencies;
        }

        public Type[] Dependencies { get; private set; }
    }
}

namespace EPiServer.Framework.Initialization
{
    public interface IInitializableModule
    {
        void Initialize(InitializationEngine context);

        void Uninitialize(InitializationEngine context);

        void Preload(string[] parameters);
    }

    public class InitializationEngine
    {
        private readonly List<Type> moduleTypes;

        public InitializationEngine(IEnumerable<Assembly> assemblies)
        {
            moduleTypes = assemblies.SelectMany(x => x.GetTypes())
                .Where(x => typeof (IInitializableModule).IsAssignableFrom(x) && x.IsClass && !x.IsAbstract)
                .ToList();
        }

        public void Initialize()
        {
            var done = new HashSet<Type>();
            foreach (var type in moduleTypes)
                Initialize(type, done);
        }

        private void Initialize(Type type, HashSet<Type> done)
        {
            if (!done.Add(type))
                return;
            var dependencies = type.GetCustomAttributes(typeof (ModuleDependencyAttribute), true)
                .Cast<ModuleDependencyAttribute>().SelectMany(x => x.Dependencies);
            foreach (var dependency in dependencies)
                Initialize(dependency, done);
            ((IInitializableModule) Activator.CreateInstance(type)).Initialize(this);
        }
    }
}

namespace EPiServer.Shell
{
    /// <summary>
    /// The shell's own start-up; the stand-in has nothing to set up.
    /// </summary>
    public class InitializationModule : IInitializableModule
    {
        public void Initialize(InitializationEngine context)
        {
        }

        public void Uninitialize(InitializationEngine context)
        {
        }

        public void Preload(string[] parameters)
        {
        }
    }
}

namespace EPiServer.Web.Hosting
{
    public class GenericHostingEnvironment
    {
        private static readonly GenericHostingEnvironment instance = new GenericHostingEnvironment();

        public static GenericHostingEnvironment Instance
        {
            get { return instance; }
        }

        public void RegisterVirtualPathProvider(VirtualPathProvider provider)
        {
            HostingEnvironment.RegisterVirtualPathProvider(provider);
        }
    }
}
