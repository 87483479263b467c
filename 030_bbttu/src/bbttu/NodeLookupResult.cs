using System;
using System.Diagnostics.CodeAnalysis;

namespace bbttu
{
    using System;
    using JetBrains.Annotations;

    /// <summary>   The result of a node lookup. </summary>
    internal class NodeLookupResult
    {
        /// <summary>   Gets a value indicating whether the lookup succeeded. </summary>
        public bool IsSuccess => TargetNode != null;

        /// <summary>
        /// Private so that results come only from Success and Failure, which enforce the non-null
        /// rules.
        /// </summary>
        [PublicAPI]
        private NodeLookupResult()
        {
            TargetNode = null;
            ErrorMessage    = string.Empty;
        }

        /// <summary>   Gets the target node. </summary>
        /// <value> The target node. </value>
        [CanBeNull]
        public rtduw TargetNode { get; private set; }
    
        /// <summary>   Gets information describing the error. </summary>
        /// <value> Information describing the error. </value>
        [CanBeNull]
        public string ErrorMessage { get; private set; }
    
        /// <summary>   Creates a failed result with the given error message. </summary>
        /// <param name="errorMessage"> Message describing the error. </param>
        /// <returns>   A failed result. </returns>
        [NotNull]
        public static NodeLookupResult Failure([NotNull] string errorMessage)
        {
            if (errorMessage == null)
            {
                throw new ArgumentNullException(nameof(errorMessage));
            }

            // A failed result leaves TargetNode null, so IsSuccess reads false.
            return new NodeLookupResult {ErrorMessage = errorMessage};
        }
    
        /// <summary>   Creates a successful result with the given target node. </summary>
        /// <param name="targetNode">   The target node. </param>
        /// <returns>   A successful result. </returns>
        [NotNull]
        public static NodeLookupResult Success([NotNull] rtduw targetNode)
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException(nameof(targetNode));
            }

            return new NodeLookupResult {TargetNode = targetNode};
        }
    }
}
