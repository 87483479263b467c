namespace Rebex.IO.FileSystem
{
	using System;
	using System.IO;

	/// <summary>
	/// Node attributes.
	/// </summary>
	public class NodeAttributes : IEquatable<NodeAttributes>
	{
		#region Fields (1) 

		private FileAttributes fileAttributes;

		#endregion Fields 
		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the <see cref="Rebex.IO.FileSystem.NodeAttributes"/> class.
		/// </summary>
		public NodeAttributes(FileAttributes fileAttributes)
		{
			this.FileAttributes = fileAttributes;
		}

		#endregion Constructors 
		#region Public Properties (2) 

		/// <summary>
		/// Gets the file attributes that correspond to the node.
		/// </summary>
		public FileAttributes FileAttributes
		{
			get { return this.fileAttributes; }
			// Private setter, so the attributes are fixed at construction.
			private set { this.fileAttributes = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the file is read-only.
		/// </summary>
		/// <value><see langword="true"/> if the file is read-only; otherwise, <see langword="false"/>.</value>
		public bool IsReadOnly
		{
			get
			{
				// Tests only the ReadOnly bit, so ReadOnly | Hidden still gives true.
				return (this.FileAttributes & FileAttributes.ReadOnly) != 0;
			}
		}

		#endregion Public Properties 
		#region Public Methods (3) 

		/// <summary>
		/// Indicates whether the current object is equal to another object of the same type.
		/// </summary>
		/// <param name="other">An object to compare with this object.</param>
		/// <returns>
		/// true if the current object is equal to the other parameter; otherwise, false.
		/// </returns>
		public bool Equals(NodeAttributes other)
		{
			if (ReferenceEquals(other, null)) return false;
			if (ReferenceEquals(this, other)) return true;
			// Equality rests only on the attribute flags.
			return this.FileAttributes == other.FileAttributes;
		}

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
		public override bool Equals(object obj)
		{
			if (obj == null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Requires the exact same runtime type, so a derived instance never equals a base
			// instance through this overload.
			if (obj.GetType() != this.GetType()) return false;
			return this.Equals((NodeAttributes)obj);
		}

		/// <summary>
		/// Serves as a hash function for a particular type. 
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override int GetHashCode()
		{
			// Uses the flag value directly, which matches Equals. It stays stable because the
			// attributes cannot change after construction.
			return (int)FileAttributes;
		}
		#endregion Public Methods 
		#region Operators (2) 

		/// <summary> 
		/// Indicates whether this instance and a specified object are equal. 
		/// </summary> 
		/// <param name="left"></param> 
		/// <param name="right"></param> 
		/// <returns> 
		/// true if <paramref name="left"/> and <paramref name="right"/> are equal; otherwise, 
		/// false. 
		/// </returns> 
		public static bool operator ==(NodeAttributes left, NodeAttributes right)
		{
			// Static object.Equals treats two nulls as equal and one null as unequal; otherwise
			// left.Equals(object) decides. Using == here would recurse.
			return Equals(left, right);
		}

		/// <summary> 
		/// Indicates whether this instance and a specified object are not equal. 
		/// </summary> 
		/// <param name="left"></param> 
		/// <param name="right"></param> 
		/// <returns> 
		/// true if <paramref name="left"/> and <paramref name="right"/> are not equal; otherwise, 
		/// false. 
		/// </returns> 
		public static bool operator !=(NodeAttributes left, NodeAttributes right)
		{
			return !Equals(left, right);
		}
		#endregion Operators 

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <filterpriority>2</filterpriority>
		public override string ToString()
		{
			return bbttu.lvfcm.rrtbw("FileAttributes: {0}", FileAttributes);
		}
	}
}
