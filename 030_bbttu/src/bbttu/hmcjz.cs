/*
 * Pulls bytes from sourceChannel into the gzslf circular buffer and reads protocol values off its
 * front. Each Task-returning method other than vfuwb awaits vfuwb until enough bytes are buffered
 * and rethrows any fault. It then calls its synchronous counterpart, which inspects the front
 * bytes and consumes them; the synchronous methods do not wait. The checking readers throw zrxjq
 * without consuming when a byte is rejected.
 */
using System;
using System.Threading.Tasks;

namespace bbttu
{
	internal class hmcjz
	{
		private CircularBuffer<byte> dataBuffer;
		private readonly unnbc sourceChannel;

		public hmcjz(CircularBuffer<byte> buffer, unnbc channel)
		{
			if (buffer == null)
				throw new ArgumentNullException("buffer");
			gzslf = buffer;

			if (channel == null)
				throw new ArgumentNullException("channel");
			sourceChannel = channel;
		}

		public CircularBuffer<byte> gzslf
		{
			get { return dataBuffer; }
			private set
			{
				dataBuffer = value;
			}
		}

		public async Task vfuwb(int length)
		{
			// A request above Capacity could never fit in the buffer, so it is refused before any
			// read.
			if (length > gzslf.Capacity)
				throw new ArgumentOutOfRangeException("length", "Length exceeded the underlying buffer size.");

			// One write may add fewer bytes than needed, so it repeats; e.g. length 2 with 1 byte
			// buffered writes again until Count reaches 2.
			while (gzslf.Count < length)
			{
				// A read of 0 bytes means the channel has ended, so the bytes never come.
				if (await gzslf.WriteAsync(new jspxh<byte>(sourceChannel.dahbr)).ConfigureAwait(false) == 0)
					throw new System.IO.EndOfStreamException();
			}
		}

		/// <summary>
		/// Consume runs only after the check passes, so a mismatch throws zrxjq with gzslf untouched
		/// by Consume.
		/// </summary>
		public byte nmohf(byte expected, string message = null)
		{
			var view = gzslf.GetSlice(1);
			var actual = view[0];
			if (expected != actual)
				throw new zrxjq(message ?? $"Unexpected byte in message. Expected 0x{expected:X2}, got 0x{actual:X2}.");

			gzslf.Consume(1);
			return expected;
		}

		public byte suujs(Predicate<byte> predicate, string message = null)
		{
			var view = gzslf.GetSlice(1);
			var value = view[0];

			// As in nmohf, the byte is consumed only after the predicate accepts it.
			if (!predicate(value))
				throw new zrxjq(message ?? "Encountered invalid token.");

			gzslf.Consume(1);
			return value;
		}

		public System.Threading.Tasks.Task<T> ofedb<T>(int length, Func<jaimz<byte>, T> parser)
		{
			// A fault or cancellation of the wait is rethrown before parsing, so the parse only
			// runs once the bytes are buffered.
			return vfuwb(length).ContinueWith(task => { task.GetAwaiter().GetResult(); return veuuf(length, parser); });
		}

		public T veuuf<T>(int length, Func<jaimz<byte>, T> parser)
		{
			T result = default(T);
			gzslf.Read(e =>
			{
				result = parser((jaimz<byte>)e);
				// Read is handed length whatever part of the view the parser looked at.
				return length;
			});

			return result;
		}

		public Task<byte[]> vxvjs(int length)
		{
			return vfuwb(length).ContinueWith(task => { task.GetAwaiter().GetResult(); return yycok(length); });
		}

		public byte[] yycok(int length)
		{
			var segment = gzslf.GetData(length);

			// The bytes are copied out before Consume runs, so the caller gets its own array.
			var bytes = new byte[length];
			Array.Copy(segment.Array, segment.Offset, bytes, 0, length);

			gzslf.Consume(length);
			return bytes;
		}

		public T vanqs<T>()
		{
			// Exactly one byte is taken, so only byte-backed enums are read;
			// Enum.GetUnderlyingType also throws ArgumentException when T is not an enum.
			if (Enum.GetUnderlyingType(typeof(T)) == typeof(byte))
			{
				var buff = gzslf.GetSlice(1);
				var x = (T)Enum.ToObject(typeof(T), buff[0]);
				gzslf.Consume(1);
				return x;
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public Task<T> zrbsa<T>()
		{
			// The type check runs before any waiting, so an unsupported T throws at the call
			// rather than inside the returned task.
			if (Enum.GetUnderlyingType(typeof(T)) == typeof(byte))
			{
				return vfuwb(1).ContinueWith(task => { task.GetAwaiter().GetResult(); return vanqs<T>(); });
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public Task<ushort> tnpqf()
		{
			return vfuwb(2).ContinueWith(task => { task.GetAwaiter().GetResult(); return avpkk(); });
		}

		public ushort avpkk()
		{
			// GetData gives the two bytes as one segment, so zudgg can read them from
			// segment.Array at segment.Offset.
			var segment = gzslf.GetData(sizeof(ushort));
			var value = sjeli.zudgg(segment.Array, segment.Offset);
			gzslf.Consume(sizeof(ushort));
			return value;
		}

		public Task<byte> rkzqf()
		{
			return vfuwb(1).ContinueWith(task => { task.GetAwaiter().GetResult(); return qqeoh(); });
		}

		public byte qqeoh()
		{
			var value = gzslf.GetSlice(sizeof(byte))[0];
			gzslf.Consume(sizeof(byte));
			return value;
		}
	}
}
