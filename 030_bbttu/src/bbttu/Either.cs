using System;

namespace bbttu
{
	/// <summary>
	/// Value that is either a left one (usually an error) or a right one (a result).
	/// </summary>
	internal sealed class murjw<TL, TR>
	{
		private readonly TL left;
		private readonly TR right;
		private readonly bool isRight;

		public murjw(TL left)
		{
			this.left = left;
		}

		public murjw(TR right)
		{
			this.right = right;
			this.isRight = true;
		}

		/// <summary>
		/// Gets the right value; throws when the value is a left one.
		/// </summary>
		public TR zzzvd
		{
			get
			{
				if (!this.isRight)
					throw new InvalidOperationException("The value is not a right one.");
				return this.right;
			}
		}

		/// <summary>
		/// Returns the result of the function for the value held.
		/// </summary>
		public T pvclb<T>(Func<TL, T> leftFunc, Func<TR, T> rightFunc)
		{
			if (leftFunc == null)
				throw new ArgumentNullException("leftFunc");
			if (rightFunc == null)
				throw new ArgumentNullException("rightFunc");
			return this.isRight ? rightFunc(this.right) : leftFunc(this.left);
		}

		public static implicit operator murjw<TL, TR>(TL left)
		{
			return new murjw<TL, TR>(left);
		}

		public static implicit operator murjw<TL, TR>(TR right)
		{
			return new murjw<TL, TR>(right);
		}
	}
}
