/*
 * Evaluates user-written code snippets that produce the text lines of a miner's progress field.
 * Each of the four lines (three main lines and one small line) has its own ScriptEngine, and all
 * four are built with the same assembly and namespace lists. For each line, GetLineN reads the
 * snippet from ConfigData.CustomProgressField and wraps it in a RunnableProgressField method body.
 * It then runs the snippet against the miner's current status objects plus a ProgressMiningHelper.
 * Validate compiles a snippet in a fresh engine and runs it once against empty status objects; it
 * returns null on success or a localized error text.
 */
using System;
using System.Collections.Generic;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.App.Shared.Intelligence.Scripting.Features;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Localization;
using CaldeRia.ScriptInterface.ProgressField;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Intelligence.ProgressField
{
    public class ProgressFieldManager : IProgressFieldManager
    {
        /// <summary>
        /// Assembly references given to every engine this class creates, including the temporary
        /// one in Validate.
        /// </summary>
        private List<string> AssemblyNames = new List<string>
        {
            LanguageReference.ProgressField_Interface,
            LanguageReference.ProgressField,
            LanguageReference.MinerStatus,
            LanguageReference.DeviceStatus,
            LanguageReference.StatsStatus,
            LanguageReference.ConfigStatus,
        };

        /// <summary>
        /// Namespaces passed to every engine alongside AssemblyNames, so snippets can refer to the
        /// progress field and status types.
        /// </summary>
        private List<string> UsingNamespaces = new List<string>
        {
            LanguageReference.AppScriptingProgressField, 
            LanguageReference.InfraContractStatus, 
            LanguageReference.InfraContractStatusSystem
        };

        #region Fields

        /// <summary>
        /// One engine per displayed line; each GetLine method passes its own engine into GetValue.
        /// </summary>
        private ScriptEngine<IProgressEval> progressScriptEngineLine1;
        private ScriptEngine<IProgressEval> progressScriptEngineLine2;
        private ScriptEngine<IProgressEval> progressScriptEngineLine3;
        private ScriptEngine<IProgressEval> progressScriptEngineSmallLine1;
        /// <summary>
        /// Resolved once in the constructor. The CustomProgressField snippet text is read from it
        /// on each call rather than being stored here.
        /// </summary>
        private ConfigData configData;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// All four engines get identical arguments and differ only in which line uses them.
        /// </summary>
        public ProgressFieldManager()
        {
            this.progressScriptEngineLine1 = new ScriptEngine<IProgressEval>(this.AssemblyNames, this.UsingNamespaces,
                null, LanguageReference.ProgressField_Interface_IProgressEval, true);
            this.progressScriptEngineLine2 = new ScriptEngine<IProgressEval>(this.AssemblyNames, this.UsingNamespaces,
                null, LanguageReference.ProgressField_Interface_IProgressEval, true);
            this.progressScriptEngineLine3 = new ScriptEngine<IProgressEval>(this.AssemblyNames, this.UsingNamespaces,
                null, LanguageReference.ProgressField_Interface_IProgressEval, true);
            this.progressScriptEngineSmallLine1 = new ScriptEngine<IProgressEval>(this.AssemblyNames, this.UsingNamespaces,
                null, LanguageReference.ProgressField_Interface_IProgressEval, true);
            this.configData = ObjectContainer.Get<ConfigData>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns an empty string when Line1 holds no snippet; the other GetLine methods behave
        /// the same way.
        /// </summary>
        public string GetLine1(MinerBase miner)
        {
            return GetValue(miner, this.progressScriptEngineLine1, this.configData.CustomProgressField.Line1);
        }

        public string GetLine2(MinerBase miner)
        {
            return GetValue(miner, this.progressScriptEngineLine2, this.configData.CustomProgressField.Line2);
        }

        public string GetLine3(MinerBase miner)
        {
            return GetValue(miner, this.progressScriptEngineLine3, this.configData.CustomProgressField.Line3);
        }

        public string GetSmallLine1(MinerBase miner)
        {
            return GetValue(miner, this.progressScriptEngineSmallLine1, this.configData.CustomProgressField.SmallLine1);
        }

        /// <summary>
        /// Returns string.Empty for null or empty code without touching the engine. Otherwise it
        /// wraps the code, runs it, and returns whatever the script's Get produced.
        /// </summary>
        private string GetValue(MinerBase miner, ScriptEngine<IProgressEval> progressScriptEngine, string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return string.Empty;
            }

            string retVal = string.Empty;

            // The snippet must be a method body that returns a string. For example, the code
            // return "Hi"; becomes public string RunnableProgressField() { return "Hi"; }.
            string parsedExpression = "public string RunnableProgressField() { " + code + " }";

            // The callback receives the compiled IProgressEval as shared. retVal is only assigned
            // inside the callback, so the method returns string.Empty if the callback never runs.
            progressScriptEngine.Run(parsedExpression, (shared) =>
            {
                // Defaults are fresh, empty status objects, so a script never receives null even
                // when the miner has no valid status update or a section is missing.
                MinerStatus minerStatus = new MinerStatus();
                List<DeviceStatus> deviceStatuses = new List<DeviceStatus>();
                StatsStatus statsStatus = new StatsStatus();
                ConfigStatus configStatus = new ConfigStatus();
                SystemStatus systemStatus = new SystemStatus();
                AsicStatus asicStatus = new AsicStatus();
                // The helper wraps the live miner, so scripts can query revenue, power and
                // temperatures beyond the raw status objects.
                ProgressMiningHelper miningHelper = new ProgressMiningHelper(miner);

                // Live sections are used only when ValidateStatusUpdate(false) passes; each one
                // replaces its default only if it is non-null.
                if (miner.ValidateStatusUpdate(false))
                {
                    if (miner.StatusUpdate.MinerStatus != null)
                    {
                        minerStatus = miner.StatusUpdate.MinerStatus;
                    }

                    if (miner.StatusUpdate.DeviceStatusList != null)
                    {
                        deviceStatuses = miner.StatusUpdate.DeviceStatusList;
                    }

                    if (miner.StatusUpdate.StatsStatus != null)
                    {
                        statsStatus = miner.StatusUpdate.StatsStatus;
                    }

                    if (miner.StatusUpdate.ConfigStatus != null)
                    {
                        configStatus = miner.StatusUpdate.ConfigStatus;
                    }

                    if (miner.StatusUpdate.SystemStatus != null)
                    {
                        systemStatus = miner.StatusUpdate.SystemStatus;
                    }

                    if (miner.StatusUpdate.AsicStatus != null)
                    {
                        asicStatus = miner.StatusUpdate.AsicStatus;
                    }
                }

                // The argument order must match the IProgressEval.Get signature; Validate passes
                // the same seven types in the same order.
                retVal = shared.Get(minerStatus, deviceStatuses, statsStatus, configStatus, systemStatus, asicStatus, miningHelper);
            }, false);

            return retVal;
        }

        /// <summary>
        /// Uses a throwaway engine so that validating a snippet leaves the four line engines
        /// untouched. Returns null when the snippet compiles and runs, otherwise a message for
        /// display.
        /// </summary>
        public string Validate(string expression)
        {
            try
            {
                string parsedExpression = "public string RunnableProgressField() { " + expression + " }";
                ScriptEngine<IProgressEval> progressScriptEngine =
                    new ScriptEngine<IProgressEval>(this.AssemblyNames, this.UsingNamespaces,
                        null, LanguageReference.ProgressField_Interface_IProgressEval, true);
                // Executes the snippet as well as compiling it, using empty status objects and a
                // helper with a null miner. Many helper methods return 0 or an empty value for a
                // null miner, but errors thrown at run time still land in the catch blocks below.
                progressScriptEngine.Load(parsedExpression)
                    .Get(new MinerStatus(), new List<DeviceStatus>(), new StatsStatus(), new ConfigStatus(),
                        new SystemStatus(),
                        new AsicStatus(), new ProgressMiningHelper(null));
            }
            catch (ScriptCompilerException compilerException)
            {
                // Compile errors are formatted by GetDisplayError(false) and placed after the
                // localized prompt.
                string displayError = compilerException.GetDisplayError(false);
                return Loc.GetStringColonNewLine(LocKey.PleaseConfirmScriptBelow) + displayError;
            }
            catch(Exception exception)
            {
                // Any other exception, such as one thrown while the snippet runs, is reported
                // through its full ToString output.
                return Loc.GetStringColonNewLine(LocKey.PleaseConfirmScriptBelow) + exception.ToString();
            }

            return null;
        }
        #endregion Methods
    }
}
