namespace Rebex.Threading
{
	using System.Threading;

	/// <summary>
	/// Thread safe lock provider which forbids direct lock setup.
	/// </summary>
	internal sealed class ExclusiveLock
	{
		#region Consts

		private const int Locked = 1;
		private const int UnLocked = 0;
		/// <summary>
		/// Unknown is never stored in _state. It is used only as the comparand and replacement in a
		/// compare-exchange that reads without changing anything.
		/// </summary>
		private const int Unknown = -1;

		#endregion Consts

		#region Variables

		private int _state;
		#endregion Variables

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="ExclusiveLock"/> class.
		/// </summary>
		public ExclusiveLock()
		{
			_state = UnLocked;
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets a value indicating whether this instance is locked.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
		/// </value>
		public bool IsLocked
		{
			// CompareExchange with equal comparand and value reads _state atomically with a full
			// fence; it writes -1 only if the state is already -1, which never happens.
			get { return Interlocked.CompareExchange(ref _state, Unknown, Unknown) == Locked; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is unlocked.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is unlocked; otherwise, <c>false</c>.
		/// </value>
		public bool IsUnLocked
		{
			get { return !IsLocked; }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Tries the lock.
		/// </summary>
		/// <returns></returns>
		public bool TryLock()
		{
			// This returns true only for the caller that moved the state from 0 to 1; concurrent
			// callers get false, and the lock is not reentrant.
			return Interlocked.CompareExchange(ref _state, Locked, UnLocked) == UnLocked;
		}

		/// <summary>
		/// Releases the lock.
		/// </summary>
		/// <returns></returns>
		public bool ReleaseLock()
		{
			// This returns false if the lock was not held. Any caller can release it, because no
			// owner is recorded.
			return Interlocked.CompareExchange(ref _state, UnLocked, Locked) == Locked;
		}

		#endregion Methods
	}
}
