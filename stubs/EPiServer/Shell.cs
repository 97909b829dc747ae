// Stand-in for the CMS host's shell: its module table, menu and paging types.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Web.Routing;

namespace EPiServer.Shell.Modules
{
    /// <summary>
    /// The assemblies that the host registered as shell modules.
    /// </summary>
    public class ModuleTable
    {
        private readonly List<Assembly> assemblies;

        public ModuleTable(params Assembly[] assemblies)
        {
            this.assemblies = new List<Assembly>(assemblies);
        }

        public IEnumerable<Assembly> GetModuleAssemblies()
        {
            return assemblies;
        }
    }
}

namespace EPiServer.Shell.Composition
{
    /// <summary>
    /// Gets a dependency when it is needed rather than when the importer is created.
    /// </summary>
    public delegate T DependencyGetter<T>();
}

namespace EPiServer.Shell.Navigation
{
    /// <summary>
    /// Exports the class as an IMenuProvider for the host's composition container.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MenuProviderAttribute : ExportAttribute
    {
        public MenuProviderAttribute() : base(typeof (IMenuProvider))
        {
        }
    }

    public interface IMenuProvider
    {
        IEnumerable<MenuItem> GetMenuItems();
    }

    public class MenuItem
    {
        public MenuItem(string text, string path)
        {
            Text = text;
            Path = path;
        }

        public string Text { get; private set; }

        /// <summary>
        /// Where the item stands in the menu, such as "/global/section/item".
        /// </summary>
        public string Path { get; private set; }

        public string Url { get; set; }

        public int SortIndex { get; set; }
    }

    public class SectionMenuItem : MenuItem
    {
        public SectionMenuItem(string text, string path) : base(text, path)
        {
        }
    }

    public class RouteMenuItem : MenuItem
    {
        public RouteMenuItem(string text, string path, RouteValueDictionary routeValues) : base(text, path)
        {
        }
    }
}

namespace EPiServer.Shell.Web.Mvc.Html
{
    public class Pager
    {
        public int CurrentPageIndex { get; set; }

        public int PageSize { get; set; }

        public int TotalItemsCount { get; set; }

        public int TotalPageCount
        {
            get { return PageSize > 0 ? (TotalItemsCount + PageSize - 1) / PageSize : 0; }
        }
    }
}
