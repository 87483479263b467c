/*
 * Compiles C# script text through the script library into an instance of T and caches it. The
 * constructor picks one of three forms: a bare method body wrapped as T's first method, a whole
 * method wrapped in a template class, or complete code that declares its own class. Load prefixes
 * the using directives and resolves assembly paths once, then wraps, compiles and instantiates the
 * script. Run reuses the cached instance while the script text is unchanged. When waitIfFailed is
 * set, any failure, including one thrown by the action, makes Run skip calls for ten seconds.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using CSScriptLibrary;
using Microsoft.CSharp;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.ScriptEngine.Scripting
{
    public class ScriptEngine<T> where T : class
    {
        #region Fields

        /// <summary>
        /// Using directives as source lines, built once by CheckAssemblyListLoaded and prefixed to
        /// every compiled script.
        /// </summary>
        private StringBuilder preUsingList;

        /// <summary>
        /// Assembly file names resolved against the application folder and passed to every compile.
        /// </summary>
        private string[] safeAssemblyList;

        /// <summary>
        /// Class created after compiling; replaced by "ScriptEngineClass" whenever the engine wraps
        /// the script itself.
        /// </summary>
        private string safeScriptClassName;

        /// <summary>
        /// Holds the last compiled script text, its instance and the time of the last failure.
        /// </summary>
        private ScriptCache data = new ScriptCache();

        private List<string> usingList;

        private List<string> assemblyList;

        /// <summary>
        /// When non-null, selects method-body mode; it needs at least as many names as T's first
        /// method has parameters, or indexing throws.
        /// </summary>
        private List<string> parameterNames;

        private readonly bool waitIfFailed;

        private readonly bool isTemplate;

        /// <summary>
        /// Set once the using and assembly lists are built; tested both before and inside the lock.
        /// </summary>
        private bool isLoaded;

        #endregion

        #region Constructors and Destructors

        public ScriptEngine(
            List<string> assemblyList,
            List<string> usingList,
            List<string> parameterNames,
            string scriptClassName,
            bool waitIfFailed = true)
        {
            this.usingList = usingList;
            this.assemblyList = assemblyList;
            this.parameterNames = parameterNames;
            this.safeScriptClassName = scriptClassName;
            this.waitIfFailed = waitIfFailed;
            // With parameter names the fourth argument is the script callers start from: a method
            // body, run as the one method of T with those parameter names in a class of our own.
            if (parameterNames != null)
            {
                this.DefaultScript = scriptClassName;
                this.safeScriptClassName = "ScriptEngineClass";
            }
            // Named by T itself, the script is a method of a class of our own implementing T, whose one method
            // keeps its arguments under their parameter names for the script and returns what the script returns.
            else if (scriptClassName == typeof(T).FullName)
            {
                this.isTemplate = true;
                this.safeScriptClassName = "ScriptEngineClass";
            }
        }

        public string DefaultScript { get; }

        #endregion

        #region Static Fields

        /// <summary>
        /// Static in a generic class, so there is one lock per closed T: engines of the same T
        /// share it, and it guards both list building and the Run cache.
        /// </summary>
        private static object safeAssemblyReferenceLock = new object();

        #endregion

        #region Methods

        private void CheckAssemblyListLoaded()
        {
            // Double-checked test: the cheap unlocked check is repeated under the lock so two
            // threads never both build the lists.
            if (!this.isLoaded)
            {
                lock (safeAssemblyReferenceLock)
                {
                    if (!this.isLoaded)
                    {
                        this.preUsingList = new StringBuilder();
                        foreach (string currentUsingpreUsingList in this.usingList)
                        {
                            // TrimEnd lets entries come with or without a semicolon;
                            // "System.Linq;" and "System.Linq" both become "using System.Linq;".
                            this.preUsingList.AppendLine("using " + currentUsingpreUsingList.TrimEnd(';') + ";");
                        }

                        var safeAssemblies = new List<string>();
                        foreach (string assemblyPath in this.assemblyList)
                        {
                            safeAssemblies.Add(this.GetAssemblyPath(assemblyPath));
                        }

                        this.safeAssemblyList = safeAssemblies.ToArray();
                        this.isLoaded = true;
                    }
                }
            }
        }

        public T Load(string scriptCode)
        {
            this.CheckAssemblyListLoaded();
            CSScript.ShareHostRefAssemblies = true;

            // Parameter names wrap the text as a method body; isTemplate wraps it as a method in a
            // template class; otherwise it compiles as given and must declare safeScriptClassName.
            string c = this.preUsingList + (this.parameterNames != null ? this.WrapAsMethod(scriptCode) : this.isTemplate ? this.WrapAsTemplate(scriptCode) : scriptCode);

            try
            {
                // The as cast yields null instead of throwing when the created object does not
                // implement T.
                return CSScript.LoadCode(c, this.safeAssemblyList).CreateInstance(this.safeScriptClassName) as T;
            }
            catch (csscript.CompilerException ex)
            {
                // Library compile errors are rethrown as ScriptCompilerException, carrying the
                // error collection taken from the exception data.
                throw new ScriptCompilerException(ex.Data["CompilerErrors"] as CompilerErrorCollection);
            }
        }

        public void Run(string scriptCode, Action<T> action, bool logException = false)
        {
            try
            {
                // Runs when no failure has been recorded or the last one is over ten seconds old;
                // lastLoaded is set only on failure, so successful calls are never throttled.
                if (this.data.GetLastLoaded() == DateTime.MinValue || (DateTime.UtcNow - this.data.GetLastLoaded()).TotalSeconds > 10)
                {
                    T instance;
                    lock (safeAssemblyReferenceLock)
                    {
                        // Recompiles only when the text differs from the cached text, which starts
                        // null. If Load throws, the previous instance and text stay cached.
                        if (scriptCode != this.data.GetScriptCode())
                        {
                            this.data.SetInstance(this.Load(scriptCode));
                            this.data.SetScriptCode(scriptCode);
                        }

                        instance = this.data.GetInstance();
                    }

                    // Called outside the lock; the instance is null if the compiled class did not
                    // implement T.
                    action.Invoke(instance);
                }
            }
            catch (Exception ex)
            {
                // Compile and run errors both land here, and nothing is rethrown.
                if (logException)
                {
                    Logger.LogException(ex, true, "Compile");
                }

                if (this.waitIfFailed)
                {
                    // Starts the ten-second quiet period checked at the top of Run.
                    this.data.SetLastLoaded(DateTime.UtcNow);
                }
            }
        }

        private string WrapAsMethod(string body)
        {
            // Uses the first method reflection lists for T, so T should declare exactly one.
            MethodInfo method = typeof(T).GetMethods()[0];
            IEnumerable<string> parameters = method.GetParameters().Select((p, i) => TypeName(p.ParameterType) + " " + this.parameterNames[i]);
            // For example, T with bool Check(int a) and the name "n" turns "return n > 0;" into:
            // public class ScriptEngineClass : T { public bool Check(int n) { return n > 0; } }.
            return "public class " + this.safeScriptClassName + " : " + TypeName(typeof(T)) + " { public " + TypeName(method.ReturnType) + " " +
                   method.Name + "(" + string.Join(", ", parameters) + ") { " + body + " } }";
        }

        private string WrapAsTemplate(string scriptMethod)
        {
            MethodInfo method = typeof(T).GetMethods()[0];
            ParameterInfo[] parameters = method.GetParameters();
            // Takes the first name followed by empty parentheses, e.g. "bool Run() {...}" gives
            // "Run"; the result is empty if nothing matches.
            string scriptMethodName = Regex.Match(scriptMethod, @"(\w+)\s*\(\s*\)").Groups[1].Value;
            // The class stores each argument in a field of the same name, then returns the script
            // method's result, so the script reads the parameters as fields.
            return "public class " + this.safeScriptClassName + " : " + TypeName(typeof(T)) + " { " +
                   string.Concat(parameters.Select(p => TypeName(p.ParameterType) + " " + p.Name + "; ")) +
                   "public " + TypeName(method.ReturnType) + " " + method.Name + "(" + string.Join(", ", parameters.Select(p => TypeName(p.ParameterType) + " " + p.Name)) + ") { " +
                   string.Concat(parameters.Select(p => "this." + p.Name + " = " + p.Name + "; ")) + "return " + scriptMethodName + "(); } " + scriptMethod + " }";
        }

        private static string TypeName(Type type)
        {
            // GetTypeOutput gives the C# spelling of a type, e.g. System.Int32 becomes int.
            using (var provider = new CSharpCodeProvider())
            {
                return provider.GetTypeOutput(new CodeTypeReference(type));
            }
        }

        private string GetAssemblyPath(string filename)
        {
            return Path.Combine(
                IOHelper.GetApplicationPathWithoutFilename(),
                filename);
        }

        #endregion

        /// <summary>
        /// Holder for the Run cache; script text and instance are accessed under the static lock,
        /// while lastLoaded is read and written outside it.
        /// </summary>
        private sealed class ScriptCache
        {
            private string scriptCode;

            private T instance;

            private DateTime lastLoaded;

            public string GetScriptCode()
            {
                return this.scriptCode;
            }

            public void SetScriptCode(string value)
            {
                this.scriptCode = value;
            }

            public T GetInstance()
            {
                return this.instance;
            }

            public void SetInstance(T value)
            {
                this.instance = value;
            }

            public DateTime GetLastLoaded()
            {
                return this.lastLoaded;
            }

            public void SetLastLoaded(DateTime value)
            {
                this.lastLoaded = value;
            }
        }
    }
}
