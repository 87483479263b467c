using System;

namespace CaldeRia.App.Shared.Application
{
    /// <summary>
    /// What the managers ask of the user interface: its thread and a yes/no question.
    /// </summary>
    public interface IUiLink
    {
        /// <summary> True when the caller is not on the interface's thread. </summary>
        bool InvokeRequired { get; }

        /// <summary> Runs the action on the interface's thread. </summary>
        void SafeInvoke(Action action);

        /// <summary> Asks the user; true for yes. </summary>
        bool ShowQuestion(string text, bool warning);
    }
}
