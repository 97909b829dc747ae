/*
 * Serves paths of the form ~/Jalrelix/<assembly>/<resource> from manifest resources of assemblies
 * in the bin folder; every other path goes to the base provider. Matching paths are reported as
 * existing without opening anything, and their cache dependency never changes. The assembly is
 * only loaded when the virtual file is opened.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Caching;
using System.Web.Hosting;
using Jalrelix.EPiServer.UI.Models;

namespace Jalrelix.EPiServer.UI
{
    public class AssemblyResourceProvider : VirtualPathProvider
    {
        public AssemblyResourceProvider()
        {
        }
 
        private bool IsAppResourcePath(string virtualPath)
        {
            var checkPath = VirtualPathUtility.ToAppRelative(virtualPath);
            // At least four segments are needed: "~/Jalrelix/A.dll/A.site.css" splits into "~",
            // "Jalrelix", "A.dll" and "A.site.css", giving a length of 4.
            return checkPath.StartsWith("~/Jalrelix/", StringComparison.InvariantCultureIgnoreCase) && checkPath.Split('/').Length > 3;
        }
 
        public override bool FileExists(string virtualPath)
        {
            // Existence is claimed from the path shape alone, so a wrong assembly or resource name
            // shows up only when Open returns null.
            return IsAppResourcePath(virtualPath) || base.FileExists(virtualPath);
        }
 
        public override VirtualFile GetFile(string virtualPath)
        {
            if (IsAppResourcePath(virtualPath))
            {
                return new AssemblyResourceVirtualFile(virtualPath);
            }
            return base.GetFile(virtualPath);
        }
 
        public override CacheDependency GetCacheDependency(string virtualPath, IEnumerable virtualPathDependencies, DateTime utcStart)
        {
            if (IsAppResourcePath(virtualPath))
            {
                // The dependency never signals a change, so cached output for these paths stays
                // until the application restarts.
                return new NeverExpiresCacheDep(virtualPath);
            }
            return base.GetCacheDependency(virtualPath, virtualPathDependencies, utcStart);
        }
    }
 
    public class NeverExpiresCacheDep : CacheDependency
    {
        /// <summary>
        /// fileName is ignored; the dependency watches nothing.
        /// </summary>
        public NeverExpiresCacheDep(string fileName)
        {
        }
    }
 
    internal class AssemblyResourceVirtualFile : VirtualFile
    {
        private string path;
 
        public AssemblyResourceVirtualFile(string virtualPath)
            : base(virtualPath)
        {
            path = VirtualPathUtility.ToAppRelative(virtualPath);
        }
 
        public override Stream Open()
        {
            // Segment 2 is the assembly file and segment 3 the resource name; any later segments
            // are ignored.
            var pathParts = path.Split('/');
            var assemblyPath = pathParts[2];
            var manifestResource = pathParts[3];
 
            var binDirectory = Path.GetFullPath(HttpRuntime.BinDirectory);
            // The trailing separator keeps the prefix test below from accepting a sibling folder
            // such as "bin2".
            if (!binDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                binDirectory += Path.DirectorySeparatorChar;
            }

            assemblyPath = Path.GetFullPath(Path.Combine(binDirectory, assemblyPath));
            // GetFullPath resolves ".." segments, so a name like "..\x.dll" that lands outside bin
            // gives null.
            if (!assemblyPath.StartsWith(binDirectory, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
 
            // The assembly is loaded for reflection only, which is enough to read resources. The
            // resource name must match the full manifest name exactly, or the stream is null.
            var assembly = Assembly.ReflectionOnlyLoadFrom(assemblyPath);
            if (assembly != null)
            {
                Stream result = assembly.GetManifestResourceStream(manifestResource);
                return result;
            }
            return null;
        }
    }
}
