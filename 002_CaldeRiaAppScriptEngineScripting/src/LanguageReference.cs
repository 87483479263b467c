namespace CaldeRia.App.ScriptEngine.Scripting
{
    /// <summary>
    /// The assemblies, namespaces and interfaces user expressions are compiled against.
    /// </summary>
    public static class LanguageReference
    {
        public const string ProgressField_Interface = "CaldeRia.ScriptInterface.dll";

        public const string ProgressField = "CaldeRia.App.Shared.dll";

        public const string MinerStatus = "CaldeRia.Infrastructure.dll";

        public const string DeviceStatus = "CaldeRia.Infrastructure.dll";

        public const string StatsStatus = "CaldeRia.Infrastructure.dll";

        public const string ConfigStatus = "CaldeRia.Infrastructure.dll";

        public const string AppScriptingProgressField = "CaldeRia.ScriptInterface.ProgressField";

        public const string InfraContractStatus = "CaldeRia.Infrastructure.Contracts.Status";

        public const string InfraContractStatusSystem = "CaldeRia.Infrastructure.Contracts.Status.System";

        /// <summary> The interface a progress-field line implements; named as the script class, the engine writes the class. </summary>
        public const string ProgressField_Interface_IProgressEval = "CaldeRia.ScriptInterface.ProgressField.IProgressEval";
    }
}
