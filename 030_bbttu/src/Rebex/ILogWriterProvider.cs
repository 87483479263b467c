/*
 * Lets an object hand out its log writer through one getter.
 */
namespace Rebex
{
    using System.Diagnostics.CodeAnalysis;

    public interface ILogWriterProvider
    {
        ILogWriter LogWriter { get; }
    }
}
