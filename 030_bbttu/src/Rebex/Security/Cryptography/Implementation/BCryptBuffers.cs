/*
 * Turns managed values into native BCrypt buffer structures, plus a descriptor that points to an
 * unmanaged array of them. Each BCryptManagedBuffer copies its value into unmanaged memory on its
 * first ToNative call and hands back the cached structure after that. The descriptor marshals
 * every buffer in its list into one contiguous array. The native pointers stay valid only until
 * Dispose, so both objects must outlive the native call that reads them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using BCrypt = bbttu.zegqj;

namespace Rebex.Security.Cryptography.Implementation
{
	#region BCryptManagedBuffer

	[SecuritySafeCritical]
	internal sealed class BCryptManagedBuffer : IDisposable
	{
		/// <summary>
		/// Filled once by ToNative and returned unchanged on later calls, so every caller gets the
		/// same unmanaged pointer.
		/// </summary>
		private BCrypt.BCryptBuffer m_nativeBuffer;
		private bool m_marshaled;
		private bool m_disposed;
		private BCrypt.wejep m_data;
		private int m_dataLength;
		private readonly BCrypt.gesrw m_bufferType;
		private readonly object m_value;

		public BCryptManagedBuffer(BCrypt.gesrw bufferType, object value)
		{
			m_bufferType = bufferType;
			m_value = value;
			m_marshaled = false;
			m_data = null;
			m_dataLength = 0;
			m_disposed = false;
		}

		public BCrypt.gesrw BufferType
		{
			get
			{
				CheckDisposed();
				return m_bufferType;
			}
		}

		public object Value
		{
			get
			{
				CheckDisposed();
				return m_value;
			}
		}

		/// <summary>
		/// The buffer type decides the marshaling: a string for HashAlgorithm and Label, a byte
		/// array for the secret, HMAC key and TLS PRF label and seed types, and an Int32 for
		/// TlsPrfProtocol; any other type throws before anything is allocated.
		/// </summary>
		internal BCrypt.BCryptBuffer ToNative()
		{
			CheckDisposed();

			if (m_marshaled)
				return m_nativeBuffer;

			m_nativeBuffer.BufferType = BufferType;
			switch (BufferType)
			{
				case BCrypt.gesrw.HashAlgorithm:
				case BCrypt.gesrw.Label:
					SetString(Value.ToString());
					break;
				case BCrypt.gesrw.SecretPrepend:
				case BCrypt.gesrw.SecretAppend:
				case BCrypt.gesrw.HmacKey:
				case BCrypt.gesrw.TlsPrfLabel:
				case BCrypt.gesrw.TlsPrfSeed:
					SetBytes(Value as byte[]);
					break;
				case BCrypt.gesrw.TlsPrfProtocol:
					// Unboxing needs Value to be a boxed int; BitConverter uses machine byte
					// order, so 3 on a little-endian machine becomes 03 00 00 00.
					SetInt32((int)Value);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			m_nativeBuffer.pvBuffer = m_data.DangerousGetHandle();
			m_nativeBuffer.cbBuffer = m_dataLength;
			m_marshaled = true;
			return m_nativeBuffer;
		}

		private void CheckDisposed()
		{
			if (m_disposed)
				throw new ObjectDisposedException(typeof(BCryptManagedBuffer).FullName);
		}

		private void SetInt32(int value)
		{
			SetBytes(BitConverter.GetBytes(value));
		}

		private void SetBytes(byte[] value)
		{
			m_data = new BCrypt.wejep(Marshal.AllocHGlobal(value.Length));
			Marshal.Copy(value, 0, m_data.DangerousGetHandle(), value.Length);
			m_dataLength = value.Length;
		}

		private void SetString(string value)
		{
			m_data = new BCrypt.wejep(bbttu.jytsp.sphcv(value));
			// The length is the UTF-16 byte count plus two more bytes, so "SHA256" gives 6 × 2 + 2
			// = 14.
			m_dataLength = Encoding.Unicode.GetByteCount(value) + 2;
		}

		/// <summary>
		/// Each conversion goes through ToNative, so the first one allocates and later ones reuse
		/// the cached structure.
		/// </summary>
		public static implicit operator BCrypt.BCryptBuffer(BCryptManagedBuffer managedBuffer)
		{
			return managedBuffer.ToNative();
		}

		[SecuritySafeCritical]
		public void Dispose()
		{
			if (m_disposed)
				return;

			// m_data is set only by ToNative, so a buffer that was never marshaled has nothing to
			// release.
			if (m_marshaled)
				m_data.Dispose();

			m_disposed = true;
		}
	}

	#endregion

	#region BCryptManagedBufferDesc

	[SecuritySafeCritical]
	internal sealed class BCryptManagedBufferDesc : IDisposable
	{
		/// <summary>
		/// Shared descriptor with no buffers and a zero pointer, returned for empty lists so that
		/// no unmanaged array is allocated.
		/// </summary>
		private static BCrypt.lcqod s_empty;
		private bool m_marshaled;
		private BCrypt.lcqod m_nativeDesc;
		private readonly List<BCryptManagedBuffer> m_buffers;
		private BCrypt.wejep m_nativeBuffers;
		private bool m_disposed;

		static BCryptManagedBufferDesc()
		{
			BCrypt.lcqod empty = default(BCrypt.lcqod);
			empty.cBuffers = 0;
			empty.pBuffers = IntPtr.Zero;
			s_empty = empty;
		}

		public BCryptManagedBufferDesc(IEnumerable<BCryptManagedBuffer> buffers)
		{
			if (buffers == null)
				throw new ArgumentNullException("buffers");

			// Copying into a new list fixes the buffer set here, so later changes to the caller's
			// sequence do not affect marshaling.
			m_buffers = new List<BCryptManagedBuffer>(buffers);
			m_disposed = false;
		}

		public BCryptManagedBufferDesc()
			: this(new BCryptManagedBuffer[0])
		{
		}

		public static BCrypt.lcqod Empty
		{
			get { return s_empty; }
		}

		public BCrypt.lcqod ToNative()
		{
			if (m_disposed)
				throw new ObjectDisposedException(typeof(BCryptManagedBuffer).FullName);

			if (m_marshaled)
				return m_nativeDesc;

			m_nativeDesc.ulVersion = 0;
			// With no buffers, m_nativeBuffers stays null, and Dispose checks for that.
			if (m_buffers.Count == 0)
			{
				m_marshaled = true;
				return s_empty;
			}

			m_nativeDesc.cBuffers = m_buffers.Count;
			int bufferSize = Marshal.SizeOf<BCrypt.BCryptBuffer>();
			// All structures sit back to back in one allocation: if the structure size were 16,
			// three buffers would take 48 bytes, at offsets 0, 16 and 32.
			m_nativeBuffers = new BCrypt.wejep(Marshal.AllocHGlobal(bufferSize * m_buffers.Count));
			IntPtr buffersPointer = m_nativeBuffers.DangerousGetHandle();
			m_nativeDesc.pBuffers = buffersPointer;

			IntPtr current = buffersPointer;
			foreach (BCryptManagedBuffer buffer in m_buffers)
			{
				// The false argument is used because the fresh memory holds no earlier structure
				// that would need freeing.
				Marshal.StructureToPtr<BCrypt.BCryptBuffer>(buffer.ToNative(), current, false);
				current = new IntPtr(current.ToInt64() + bufferSize);
			}

			m_marshaled = true;
			return m_nativeDesc;
		}

		[SecuritySafeCritical]
		public void Dispose()
		{
			if (m_disposed)
				return;

			// Buffers are disposed only after marshaling; if ToNative was never called, the listed
			// buffers are left for their owner.
			if (m_marshaled)
			{
				foreach (BCryptManagedBuffer buffer in m_buffers)
					buffer.Dispose();

				if (m_nativeBuffers != null)
					m_nativeBuffers.Dispose();
			}

			m_disposed = true;
		}
	}

	#endregion
}
