/*
 * Compiles a user script from its container and runs it against the miner list given at
 * construction. Load prepends a fixed block of using directives, adds the interface to the class
 * declaration when the script never names it, then compiles against fixed assemblies from the
 * application folder and creates the named class. ExecuteTrigger and ExecuteAction return a
 * ScriptResult whose type records how far they got. They log and capture any exception instead of
 * throwing.
 */
namespace CaldeRia.App.ScriptEngine.Scripting
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.IO;
    using System.Linq;
    using CSScriptLibrary;
    using CaldeRia.Infrastructure.Contracts.Miner;
    using CaldeRia.ScriptInterface;
    using GARVARO.Infrastructure;
    using GARVARO.Infrastructure.Utils;

    public class ScriptManager : IScriptManager
    {
        #region Fields

        /// <summary>
        /// The original miners: triggers see clones of them, actions see them directly.
        /// </summary>
        private List<MinerBase> minerList;

        #endregion

        #region Constructors and Destructors

        static ScriptManager()
        {
        }

        public ScriptManager(List<MinerBase> minerList,
                             ContextProvider context)
        {
            // Context is static, so each new manager replaces it for every reader of
            // ScriptManager.Context.
            Context = context;
            this.minerList = minerList;
        }

        #endregion

        #region Public Properties

        public static ContextProvider Context { get; private set; }

        #endregion

        #region Methods

        private T Load<T>(IScriptContainer<T> scriptContainer) where T : class
        {
            T scriptInstance;
            try
            {
                CSScript.ShareHostRefAssemblies = true;

                string headerCode = @"using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Reflection;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ScriptInterface;
";

                string extraCode = scriptContainer.Script;
                // A plain text search: any mention of the interface name, even inside a comment,
                // skips the splice.
                if (!extraCode.Contains(scriptContainer.InterfaceName))
                {
                    // For example, ClassName "MyTrigger" and InterfaceName "IUserScriptTrigger"
                    // turn "class MyTrigger" into "class MyTrigger : IUserScriptTrigger"; the text
                    // stays unchanged if that phrase is absent.
                    extraCode = extraCode.Replace(
                        "class " + scriptContainer.ClassName,
                        "class " + scriptContainer.ClassName + " : " + scriptContainer.InterfaceName);
                }

                // The as cast gives null when the named class does not implement T.
                scriptInstance = CSScript.LoadCode(
                    headerCode + extraCode,
                    new[]
                    {
                        this.GetAssemblyPath("CaldeRia.ScriptInterface.dll"),
                        this.GetAssemblyPath("CaldeRia.Infrastructure.dll"),
                        this.GetAssemblyPath("PE.Infrastructure.dll"),
                        this.GetAssemblyPath("System.dll"),
                        this.GetAssemblyPath("System.Core.dll"),
                        this.GetAssemblyPath("mscorlib.dll")
                    })
                              .CreateInstance(scriptContainer.ClassName) as T;
            }
            catch (csscript.CompilerException ex)
            {
                // Compile failures are rethrown with the compiler error collection, so callers and
                // Validate see the errors.
                throw new ScriptCompilerException(ex.Data["CompilerErrors"] as CompilerErrorCollection);
            }

            return scriptInstance;
        }

        private string GetAssemblyPath(string filename)
        {
            return Path.Combine(
                IOHelper.GetApplicationPathWithoutFilename(),
                filename);
        }

        public void Validate<T>(IScriptContainer<T> scriptContainer) where T : class
        {
            // Compiles and discards the instance; only whether it throws matters.
            this.Load(scriptContainer);
        }

        public ScriptResult ExecuteTrigger<T>(IScriptContainer<T> scriptContainer) where T : class, IUserScriptTrigger
        {
            // Starts at ParseError and moves to RunError once Load returns, so a caught exception
            // leaves the stage it failed in.
            var result = new ScriptResult(ScriptResultType.ParseError);
            try
            {
                T script = this.Load(scriptContainer);
                result.ResultType = ScriptResultType.RunError;

                //let's clone
                var clonedList = this.minerList.Select(x => ((dynamic)x).Clone() as MinerBase).ToList();
                // The script gets clones made through a runtime Clone call, so each miner type
                // needs Clone and the script's changes leave the originals untouched.
                List<IMinerBase> resultList = script.Check(clonedList.Cast<IMinerBase>().ToList());
                // Returned miners are matched to originals by ID, skipping null entries. For
                // example, returned clones with IDs 3 and 7 give original miners 3 and 7, in the
                // original order. A null return leaves MinerList null but still reports Success.
                if (resultList != null)
                {
                    // here need to get only the source miners from the original list
                    result.MinerList = this.minerList.Where(x => resultList.Exists(r => r != null && r.ID == x.ID)).ToList();
                }

                result.ResultType = ScriptResultType.Success;
            }
            catch (Exception ex)
            {
                // The exception text is stored, and ResultType keeps the stage where it was
                // thrown.
                Logger.LogException(ex, true);
                result.Error = ex.ToString();
            }

            return result;
        }

        public ScriptResult ExecuteAction<T>(IScriptContainer<T> scriptContainer) where T : class, IUserScriptAction
        {
            var result = new ScriptResult(ScriptResultType.ParseError);
            try
            {
                T script = this.Load(scriptContainer);
                result.ResultType = ScriptResultType.RunError;

                // Unlike triggers, actions get the original miners and may change them; true maps
                // to Success, false to UserResultError.
                if (script.Execute(this.minerList.Cast<IMinerBase>().ToList()))
                {
                    result.ResultType = ScriptResultType.Success;
                }
                else
                {
                    result.ResultType = ScriptResultType.UserResultError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true);
                result.Error = ex.ToString();
            }

            return result;
        }

        #endregion
    }
}
