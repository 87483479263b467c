using System;
using bbttu;
using JetBrains.Annotations;

namespace Rebex.IO.FileSystem
{
    /// <summary>
    ///     <para>Encapsulates a date and time information of a node in <see cref="IFileSystem"/>.</para>
    /// </summary>
    /// <remarks>
    ///     <para>This type respects object equality through the <see
    ///     cref="NodeTimeInfo.Equals(object)"/> method override.</para>
    /// </remarks>
    /// <seealso cref="INodeInfoProvider"/>
    public class NodeTimeInfo : IEquatable<NodeTimeInfo>
    {    
        /// <summary>
        ///     <para>An empty timestamp for unknown times.<br/></para>
        ///     <para><powershell>Rebex.IO.FileSystem.NodeTimeInfo.Empty</powershell></para>
        /// </summary>
        /// <remarks>
        ///     <para>This value represents node time information for nodes without any information about the timestamps.</para>
        ///     <para>See also <see cref="WithCreateTime(DateTime)"/>, <see
        ///     cref="WithLastAccessTime(DateTime)"/> and <see
        ///     cref="WithLastWriteTime(DateTime)"/></para>
        /// </remarks>
        public static NodeTimeInfo Empty { get; private set; }

        /// <summary>
        ///     <para>The node was created at this moment.<br/></para>
        ///     <para><powershell>nodeTimeInfo.CreationTime</powershell></para>
        /// </summary>
        /// <value>
        ///     <para>The timestamp the node was created.</para>
        /// </value>
        public DateTime CreationTime
        {
            // The backing fields hold UTC only; the constructor is the single way values enter,
            // and it always converts them.
            get => creationTimeUtc;
            private set => creationTimeUtc = value;
        }

        /// <summary>
        ///     <para>The last time the node was accessed.<br/></para>
        ///     <para><powershell>nodeTimeInfo.LastAccessTime</powershell></para>
        /// </summary>
        /// <value>
        ///     <para>The timestamp the node was last accessed.</para>
        /// </value>
        public DateTime LastAccessTime
        {
            get => lastAccessTimeUtc;
            private set => lastAccessTimeUtc = value;
        }

        /// <summary>
        ///     <para>The last time the node was modified.<br/></para>
        ///     <para><powershell>nodeTimeInfo.LastWriteTime</powershell></para>
        /// </summary>
        /// <value>
        ///     <para>The timestamp the node was last written or otherwise modified.</para>
        /// </value>   
        public DateTime LastWriteTime
        {
            get => lastWriteTimeUtc;
            private set => lastWriteTimeUtc = value;
        }

        /// <summary>
        /// Empty uses DateTime.MinValue for all three times. Its kind is Unspecified, so it passes
        /// through the Unspecified branch of ToUtc and comes out with Utc kind.
        /// </summary>
        static NodeTimeInfo()
        {
            Empty = new NodeTimeInfo(DateTime.MinValue, DateTime.MinValue, DateTime.MinValue);
        }

        private System.DateTime creationTimeUtc;

        private System.DateTime lastAccessTimeUtc;

        private System.DateTime lastWriteTimeUtc;
        
        /// <summary>
        ///     <para>Initializes a new instance of <see cref="NodeTimeInfo"/> containing creation, last access and last
        ///     write timestamps.<br/></para>
        /// </summary>
        /// <remarks>    All timestamps are stored in UTC. Local timestamps are converted to UTC and timestamps
        ///              of <see cref="DateTimeKind.Unspecified"/> kind are treated as UTC. </remarks>
        /// <param name="createTime">   (optional)  The last timestamp the node was created. Defaults to current timestamp if not specified (optional). </param>
        /// <param name="lastAccessTime">   (optional)  The timestamp the node was last read. Defaults to current timestamp if not specified (optional). </param>
        /// <param name="lastWriteTime"> (optional)  The timestamp the node was last written or otherwise modified.
        ///                                              Defaults to current timestamp if not specified (optional). </param>
        public NodeTimeInfo([CanBeNull] DateTime? createTime = null, [CanBeNull] DateTime? lastAccessTime = null,
            [CanBeNull] DateTime? lastWriteTime = null)
        {
            // A missing time falls back to the current UTC moment, so two instances built without
            // arguments almost never compare equal, and none of them equals Empty.
            CreationTime   = ToUtc(createTime ?? DateTime.UtcNow);
            LastAccessTime = ToUtc(lastAccessTime ?? DateTime.UtcNow);
            LastWriteTime  = ToUtc(lastWriteTime ?? DateTime.UtcNow);
        }

        /// <summary>   Converts the timestamp to UTC. </summary>
        /// <param name="value">   The timestamp to convert. A timestamp of <see cref="DateTimeKind.Unspecified"/>
        ///                        kind is treated as UTC. </param>
        /// <returns>   The timestamp as a UTC <see cref="DateTime"/>. </returns>
        [Pure]
        [NotNull]
        private DateTime ToUtc([NotNull] DateTime value)
        {
            // Only Local values are shifted by the time zone offset; Utc values are kept as they
            // are.
            switch (value.Kind)
            {
                case DateTimeKind.Unspecified:
                    // Only the kind changes; the clock reading and its fractions of a second are
                    // kept. 10:15:30.750 Unspecified becomes 10:15:30.750 Utc.
                    return DateTime.SpecifyKind(value, DateTimeKind.Utc);
                default:
                    return value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : value;
            }
        }
        
        /// <summary>   Indicates whether the current object is equal to another object of the same type. </summary>
        /// <param name="other">    An object to compare with this object. </param>
        /// <returns>
        ///   <see langword="true" /> if the current object is equal to the
        ///   <paramref name="other" /> parameter; otherwise, <see langword="false" />.
        /// </returns>
        /// <seealso cref="IEquatable{T}.Equals(T)" />
        public bool Equals(NodeTimeInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // DateTime.Equals compares ticks only and ignores Kind, so the UTC normalization above
            // is what makes the comparison meaningful.
            return CreationTime.Equals(other.CreationTime) &&
                   LastAccessTime.Equals(other.LastAccessTime) &&
                   LastWriteTime.Equals(other.LastWriteTime);
        }

        /// <summary>   Creates a new instance of <see cref="NodeTimeInfo"/> object with given <paramref name="createTime"/> value and with the same other time values. </summary>
        /// <param name="createTime">   The node create timestamp. </param>
        /// <returns>   Returns a new instance of <see cref="NodeTimeInfo"/> object with given <paramref name="createTime"/> value and with the same other time values. </returns>
        public NodeTimeInfo WithCreateTime(DateTime createTime)
        {
            // The values passed back in are already UTC, so the constructor leaves them as they
            // are; only the new value is converted.
            return new NodeTimeInfo(createTime, LastAccessTime, LastWriteTime);
        }

        /// <summary>   Creates a new instance of <see cref="NodeTimeInfo"/> object with given <paramref name="lastAccessTime"/> value and with the same other time values.</summary>
        /// <param name="lastAccessTime">   The node last access timestamp.</param>
        /// <returns>   Returns a new instance of <see cref="NodeTimeInfo"/> object with given <paramref name="lastAccessTime"/> value and with the same other time values.</returns>
        public NodeTimeInfo WithLastAccessTime(DateTime lastAccessTime)
        {
            return new NodeTimeInfo(CreationTime, lastAccessTime, LastWriteTime);
        }

        /// <summary>   Creates a new instance of <see cref="NodeTimeInfo"/> object with given <paramref name="lastWriteTime"/> value and with the same other time values. </summary>
        /// <param name="lastWriteTime">    The node last write timestamp. </param>
        /// <returns>    Returns a new instance of <see cref="NodeTimeInfo"/> object with given <paramref name="lastWriteTime"/> value and with the same other time values.</returns>
        public NodeTimeInfo WithLastWriteTime(DateTime lastWriteTime)
        {
            return new NodeTimeInfo(CreationTime, LastAccessTime, lastWriteTime);
        }

        /// <summary>   Determines whether the specified <paramref name="timeInfo"/> is null or empty. </summary>
        /// <param name="timeInfo"> The NodeTimeInfo object. </param>
        /// <returns>   true if the specified <paramref name="timeInfo"/> is null or empty; otherwise, false. </returns>
        /// <seealso cref="NodeTimeInfo.Empty"/>
        public static bool IsNullOrEmpty(NodeTimeInfo timeInfo)
        {
            // Equality with Empty means all three times equal DateTime.MinValue. A value with only
            // some times unknown does not count as empty.
            return timeInfo == null || Equals(timeInfo, Empty);
        }

        /// <summary>   Implements the equality comparison operator. </summary>
        /// <param name="left">     The left. </param>
        /// <param name="right">    The right. </param>
        /// <returns>   The result of the operation. </returns>
        public static bool operator ==(NodeTimeInfo left, NodeTimeInfo right)
        {
            return Equals(left, right);
        }

        /// <summary>   Implements the inequality comparison operator. </summary>
        /// <param name="left">     The left. </param>
        /// <param name="right">    The right. </param>
        /// <returns>   The result of the operation. </returns>
        public static bool operator !=(NodeTimeInfo left, NodeTimeInfo right)
        {
            return !Equals(left, right);
        }

        /// <summary>   Determines whether the specified System.Object, is equal to this instance. </summary>
        /// <param name="obj">  The System.Object to compare with this instance. </param>
        /// <returns>   true if the specified System.Object is equal to this instance; otherwise, false. </returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            return obj.GetType() == GetType() && Equals((NodeTimeInfo) obj);
        }

        /// <summary>   Get hash code. </summary>
        /// <returns>   An int.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying by 397 and combining with XOR mixes the three times in order, so
                // swapped values usually hash differently. Overflow wraps because of unchecked.
                var hashCode = CreationTime.GetHashCode();
                hashCode = (hashCode * 397) ^ LastAccessTime.GetHashCode();
                hashCode = (hashCode * 397) ^ LastWriteTime.GetHashCode();
                return hashCode;
            }
        }
        
        /// <summary>   Returns a string that represents the current object. </summary>
        /// <returns>   A string that represents the current object. </returns>
        [NotNull]
        public override string ToString()
        {
            return lvfcm.rrtbw(@"CreateTime: {0}, LastAccessTime: {1}, LastWriteTime: {2}", CreationTime, LastAccessTime,
                LastWriteTime);
        }
    }
}
