using System;
using System.Runtime.InteropServices;

namespace bbttu
{
	/// <summary>
	/// Block of unmanaged memory, freed on dispose.
	/// </summary>
	internal class bltfx : IDisposable
	{
		private IntPtr pointer;
		private readonly int size;

		public bltfx(int size)
		{
			if (size < 0)
				throw new ArgumentOutOfRangeException("size");
			this.size = size;
			this.pointer = Marshal.AllocHGlobal(Math.Max(size, 1));
		}

		~bltfx()
		{
			xxigh(false);
		}

		/// <summary>
		/// Copies the array into a new block.
		/// </summary>
		public static bltfx whgck(byte[] value)
		{
			if (value == null)
				throw new ArgumentNullException("value");
			bltfx block = new bltfx(value.Length);
			Marshal.Copy(value, 0, block.pointer, value.Length);
			return block;
		}

		/// <summary>
		/// Gets the address of the block.
		/// </summary>
		public IntPtr lkdgz()
		{
			return this.pointer;
		}

		private void Check(int offset, int length)
		{
			if (this.pointer == IntPtr.Zero)
				throw new ObjectDisposedException(GetType().Name);
			if (offset < 0 || offset + length > this.size)
				throw new ArgumentOutOfRangeException("offset");
		}

		/// <summary>
		/// Reads an int at the offset.
		/// </summary>
		public int kqsds(int offset)
		{
			Check(offset, 4);
			return Marshal.ReadInt32(this.pointer, offset);
		}

		/// <summary>
		/// Writes an int at the offset.
		/// </summary>
		public void ocbqf(int offset, int value)
		{
			Check(offset, 4);
			Marshal.WriteInt32(this.pointer, offset, value);
		}

		/// <summary>
		/// Reads a pointer at the offset.
		/// </summary>
		public IntPtr brtgf(int offset)
		{
			Check(offset, IntPtr.Size);
			return Marshal.ReadIntPtr(this.pointer, offset);
		}

		/// <summary>
		/// Writes a pointer at the offset.
		/// </summary>
		public void hwjhd(int offset, IntPtr value)
		{
			Check(offset, IntPtr.Size);
			Marshal.WriteIntPtr(this.pointer, offset, value);
		}

		protected virtual void xxigh(bool disposing)
		{
			if (this.pointer != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(this.pointer);
				this.pointer = IntPtr.Zero;
			}
		}

		public void Dispose()
		{
			xxigh(true);
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// SSPI handle (credentials or context): two pointers in unmanaged memory.
	/// </summary>
	internal abstract class ivzdg : SspiHandle
	{
		/// <summary>
		/// Gets a value indicating whether the handle is empty (nothing to free).
		/// </summary>
		protected bool uelxq
		{
			get { return this.IsEmpty; }
		}

		/// <summary>
		/// Empties the handle.
		/// </summary>
		protected void ayruy()
		{
			this.Clear();
		}
	}

	/// <summary>
	/// NTLM authenticator over the runtime's Mono.Security message classes, under the names its
	/// subclasses use.
	/// </summary>
	internal abstract class aphnl : MonoNtlmAuthenticator
	{
		protected aphnl(string userName, string password, string userDomain, Type flagsType, Type type1MessageType, Type type2MessageType, Type type3MessageType)
			: base(userName, password, userDomain, flagsType, type1MessageType, type2MessageType, type3MessageType)
		{
		}

		protected Type raywz { get { return this.FlagsType; } }
		protected Type szjzy { get { return this.Type1MessageType; } }
		protected Type qkbgp { get { return this.Type2MessageType; } }
		protected Type wsdur { get { return this.Type3MessageType; } }
		protected string txxid { get { return this.UserName; } }
		protected string pawvv { get { return this.Password; } }
		protected string rqabu { get { return this.UserDomain; } }

		protected abstract byte[] chvzf(byte[] challengeMessage, out bool isAuthenticated);

		protected sealed override byte[] ProcessChallenge(byte[] challenge, out bool isComplete)
		{
			return chvzf(challenge, out isComplete);
		}

		protected object rsvww(Type type, object[] args)
		{
			return this.CreateInstance(type, args);
		}

		protected void udqsh(object target, string name, object value)
		{
			this.SetProperty(target, name, value);
		}

		protected object bziej(object target, string name)
		{
			return this.GetProperty(target, name);
		}
	}
}
