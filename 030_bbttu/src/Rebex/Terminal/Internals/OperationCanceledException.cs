/*
 * Defines an internal exception that derives directly from System.Exception and forwards an
 * optional message and inner exception to the base.
 */
namespace Rebex.Terminal.Internals
{
    /// <summary>
    /// Not derived from System.OperationCanceledException, so handlers catching that framework type
    /// will not catch this one.
    /// </summary>
    internal class OperationCanceledException : System.Exception
    {
        public OperationCanceledException()
            : base()
        {
        }

        public OperationCanceledException(string message)
            : base(message)
        {
        }

        public OperationCanceledException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
