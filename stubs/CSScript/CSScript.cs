// Replacement for CS-Script's CSScript.LoadCode: compiles C# source in memory with CSharpCodeProvider.
namespace CSScriptLibrary
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Microsoft.CSharp;

    public static class CSScript
    {
        /// <summary>
        /// When set, every assembly loaded in the host (with a file behind it) is referenced by the script too.
        /// </summary>
        public static bool ShareHostRefAssemblies { get; set; }

        /// <summary>
        /// Compiles the code into an in-memory assembly; a failed compile throws csscript.CompilerException.
        /// </summary>
        public static Assembly LoadCode(string scriptText, params string[] refAssemblies)
        {
            var references = new List<string>();
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string reference in refAssemblies ?? new string[0])
            {
                // A framework assembly named by a path where it is not found is taken from the framework.
                string path = File.Exists(reference) ? reference : Path.GetFileName(reference);
                if (names.Add(Path.GetFileName(path)))
                {
                    references.Add(path);
                }
            }

            if (ShareHostRefAssemblies)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    string location = assembly.IsDynamic ? null : assembly.Location;
                    if (!string.IsNullOrEmpty(location) && names.Add(Path.GetFileName(location)))
                    {
                        references.Add(location);
                    }
                }
            }

            var parameters = new CompilerParameters(references.ToArray())
            {
                GenerateInMemory = true,
                GenerateExecutable = false,
                IncludeDebugInformation = false
            };
            if (csscript.CSSEnvironment.ScriptTempDir != null)
            {
                System.IO.Directory.CreateDirectory(csscript.CSSEnvironment.ScriptTempDir);
                parameters.TempFiles = new TempFileCollection(csscript.CSSEnvironment.ScriptTempDir, false);
            }

            using (var provider = new CSharpCodeProvider())
            {
                CompilerResults results = provider.CompileAssemblyFromSource(parameters, scriptText);
                if (results.Errors.HasErrors)
                {
                    throw csscript.CompilerException.Create(results.Errors);
                }

                return results.CompiledAssembly;
            }
        }
    }
}
