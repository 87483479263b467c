/*
 * Declares a log sink with an adjustable level and two write methods, one also taking a byte range
 * to log.
 */
namespace Rebex
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    public interface ILogWriter
    {
        LogLevel Level { get; set; }

        void Write(LogLevel level, Type objectType, int objectId, string area, string message);

        void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length);
    }
}
