using System;
using System.CodeDom.Compiler;
using System.Text;

namespace CaldeRia.App.ScriptEngine.Scripting
{
    public class ScriptCompilerException : Exception
    {
        public ScriptCompilerException(CompilerErrorCollection errorCollection)
        {
            this.ErrorCollection = errorCollection;
        }

        /// <summary>
        /// Gets or sets the compiler errors.
        /// </summary>
        /// <value>The error collection.</value>
        public CompilerErrorCollection ErrorCollection { get; set; }

        /// <summary> The compiler errors, so a logged or reported failure says what is wrong. </summary>
        public override string Message => this.GetDisplayError(true);

        public string GetDisplayError(bool includeErrorLine)
        {
            StringBuilder builder = new StringBuilder();
            if (this.ErrorCollection != null)
            {
                foreach (CompilerError error in this.ErrorCollection)
                {
                    if (includeErrorLine)
                    {
                        builder.Append(string.Format("Line: {0} Column {1}. ", error.Line - 1, error.Column));
                    }

                    builder.Append(string.Format("{0} {1}: {2}; ", error.IsWarning ? "Warning" : "Error", error.ErrorNumber, error.ErrorText));
                }
            }

            return builder.ToString();
        }
    }
}
