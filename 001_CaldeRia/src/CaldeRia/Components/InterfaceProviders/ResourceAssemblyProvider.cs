/*
 * Satisfies Nancy's resource assembly provider interface but offers no assemblies, so resource
 * scanning through it finds nothing.
 */
using Nancy;
using System.Collections.Generic;
using System.Reflection;

namespace CaldeRia.Components.InterfaceProviders
{
    public class ResourceAssemblyProvider : IResourceAssemblyProvider
    {
        public IEnumerable<Assembly> GetAssembliesToScan()
        {
            // A new empty list is built on each call.
            return new List<Assembly>();
        }
    }
}
