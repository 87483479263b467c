/*
 * Writes the assembly-load activity of one application domain to Logger. The constructor hooks
 * AssemblyLoad, so each later load is logged as it happens, and LogAssemblies writes a one-off
 * listing of the assemblies already loaded. Both paths use ShouldLogAssembly as their filter and
 * swallow any exception, so logging never disturbs the caller.
 */
using System;
using System.Linq;
using System.Text;
using System.Reflection;

namespace GARVARO.Infrastructure
{
    public class AssemblyLogger
    {
        private AppDomain m_AppDomain;

        /// <summary>
        /// With a null domain nothing is stored or subscribed; a later LogAssemblies call then
        /// fails on the null field, and its catch leaves nothing logged.
        /// </summary>
        public AssemblyLogger(AppDomain appDomain)
        {
            var isValidAppDomain = appDomain != null;
            if(!isValidAppDomain)
            {
                return;
            }

            m_AppDomain = appDomain;
            appDomain.AssemblyLoad += OnAssemblyLoad;
        }

        public void LogAssemblies()
        {
            try
            {
                StringBuilder sb = new StringBuilder("Loaded Assemblies:");
                sb.AppendLine();

                Assembly[] assemblies = m_AppDomain.GetAssemblies();
                foreach (var a in assemblies)
                {
                    var showEntry = ShouldLogAssembly(a);
                    if (showEntry)
                    {
                        sb.AppendLine("    " + a.FullName);
                    }
                }

                sb.Append("End of loaded Assemblies.");

                Logger.LogMessage(sb.ToString());
            }
            catch (Exception)
            {
            }
        }

        private void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            try
            {
                var showEntry = ShouldLogAssembly(args.LoadedAssembly);
                if (showEntry)
                {
                    Logger.LogMessage("Loaded: " + args.LoadedAssembly.FullName);
                }
            }
            catch(Exception)
            {
            }
        }

        /// <summary>
        /// Skips empty names and any name whose text contains "dynamic", compared case-sensitively.
        /// </summary>
        private bool ShouldLogAssembly(Assembly assembly)
        {
            var show = !string.IsNullOrEmpty(assembly.FullName)
                        && !assembly.FullName.Contains("dynamic");

            return show;
        }
    }
}
