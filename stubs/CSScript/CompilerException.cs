// Replacement for CS-Script's CompilerException: a failed compile, its errors under Data["CompilerErrors"].
namespace csscript
{
    using System;
    using System.CodeDom.Compiler;
    using System.Text;

    public class CompilerException : ApplicationException
    {
        public CompilerException(string message)
            : base(message)
        {
        }

        public static CompilerException Create(CompilerErrorCollection errors)
        {
            var message = new StringBuilder();
            foreach (CompilerError error in errors)
            {
                message.AppendLine(error.ToString());
            }

            var exception = new CompilerException(message.ToString());
            exception.Data["CompilerErrors"] = errors;
            return exception;
        }
    }
}
