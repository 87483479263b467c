using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    ///     <para>The exception that is thrown when an error occurs while working with <see cref="NodePath"/>.
    ///     For example, when creating a path from a string that is not a valid path you can get this
    ///     exception.<br/></para>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1missingexceptionconstructors",
        Justification = "App Code Analysis does not understand the serialization constructors requirements well, so we have to suppress the warning.")]
    [Serializable]
    public class NodePathException : FileSystemException
    {
        /// <summary>
        /// Initializes a new instance of the NodePathException class.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1missingexceptionconstructors",
            Justification = "App Code Analysis does not understand the serialization constructors requirements well, so we have to suppress the warning.")]
        public NodePathException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the NodePathException class with a specified error message.
        /// </summary>
        /// <param name="message" />
        [SuppressMessage("Microsoft.Maintainability", "CA1missingexceptionconstructors",
            Justification = "App Code Analysis does not understand the serialization constructors requirements well, so we have to suppress the warning.")]
        public NodePathException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NodePathException class with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message" />
        /// <param name="innerException" />
        [SuppressMessage("Microsoft.Maintainability", "CA1missingexceptionconstructors",
            Justification = "App Code Analysis does not understand the serialization constructors requirements well, so we have to suppress the warning.")]
        public NodePathException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NodePathException class with serialized data.
        /// </summary>
        /// <param name="info" />
        /// <param name="context" />
        protected NodePathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
