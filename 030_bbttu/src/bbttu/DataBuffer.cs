/*
 * Keeps a growable byte region in a jaimz<byte> view, with a cursor (position) and a logical
 * length, and encodes and decodes values in it. Every write first calls EnsureSpace, which grows
 * the backing array in 4096-byte steps. It then advances position and extends length through
 * UpdateLength. Reads check position plus count against length and throw DataBufferException when
 * data is short. Integers are big-endian except in the NativeOrder variants, and strings are a
 * 4-byte length followed by encoded bytes, with MaxLength bounding lengths read back. Discard,
 * Reset, DetachBufferView and ReplaceBufferView change view, position and length together.
 */
namespace bbttu {
	internal class DataBuffer : qiemp, System.IDisposable {
		public const int MaxLength = 1048576;
		private const string NotContiguousMessage = "Buffer is not available. Source view (ArrayView<byte>) is not contiguous memory. Consider using GetBufferView() method.";
		private const string NonZeroOffsetMessage = "Buffer is not available. Source view (ArrayView<byte>) does not start on offset 0. Consider using GetBufferView() method.";
		private System.Text.Encoding encoding;
		private jaimz<byte> view;
		private int position;
		private int length;
		/// <summary>
		/// The chained constructor sets length to the 4096-byte array's size, and this body resets
		/// it to 0, so the buffer starts empty but has room to write.
		/// </summary>
		public DataBuffer() : this(qtshy.pfduq<byte>(new byte[4096])) {
			length = 0;
		}
		/// <summary>
		/// Unlike the default constructor, the byte[] constructors treat the whole array, or its
		/// first length bytes, as data already present and ready to read.
		/// </summary>
		public DataBuffer(byte[] buffer) : this(qtshy.pfduq<byte>(buffer)) {}
		public DataBuffer(byte[] buffer, int length) : this(qtshy.wtdov<byte>(buffer, 0, length)) {}
		/// <summary>
		/// Every numeric read reuses this array, so its contents hold only until the next read.
		/// </summary>
		private readonly byte[] scratch = new byte[8];
		public DataBuffer(jaimz<byte> arrayView) {
			encoding = System.Text.Encoding.UTF8;
			position = 0;
			length = arrayView.ozxfu;
			view = arrayView;
		}
		public virtual void Dispose() {}
		public System.Text.Encoding Encoding {
			get {
				return encoding;
			}
			set {
				if (value == null) {
					throw new System.ArgumentNullException("value");
				}
				encoding = value;
			}
		}
		public byte[] ToArray() {
			byte[] result = new byte[length];
			view.ovner(0, length).prgdw((jaimz<byte>)result);
			return result;
		}
		/// <summary>
		/// Moves the bytes from count onward to the start, then pulls length and position back by
		/// count, clamping position at 0; with length 10 and position 6, Discard(4) leaves length 6
		/// and position 2.
		/// </summary>
		public void Discard(int count) {
			int newLength = length - count;
			view.lblgx(count).prgdw(view);
			length = newLength;
			position -= count;
			if (position < 0) {
				position = 0;
			}
		}
		public void Reset() {
			length = 0;
			position = 0;
		}
		public int Length {
			get {
				return length;
			}
			set {
				// Storage grows only when the new length exceeds ozxfu; EnsureSpace(value -
				// position) asks for position + (value - position), which is value. A shorter
				// length pulls position back so it never passes length.
				if (value > view.ozxfu) {
					EnsureSpace(value - position);
				}
				length = value;
				if (position > length) {
					position = length;
				}
			}
		}
		public int Position {
			get {
				return position;
			}
			set {
				// Moving position past length extends length, so the skipped gap counts as data.
				position = value;
				if (position > length) {
					length = position;
				}
			}
		}
		public int Capacity {
			get {
				return view.ozxfu;
			}
		}
		public byte[] GetBuffer() {
			// The raw array is handed out only when the view is qaljj and starts at mlcbp 0;
			// otherwise callers must use GetBufferView.
			if (!view.qaljj) {
				throw new DataBufferException(NotContiguousMessage);
			}
			if (view.mlcbp != 0) {
				throw new DataBufferException(NonZeroOffsetMessage);
			}
			return view.lnuqj;
		}
		public byte this[int index] {
			get {
				// The index is relative to position, not to the start of the data, and is not
				// checked against length.
				return view[position + index];
			}
		}
		public void Skip(int count) {
			int newPosition = position + count;
			if (newPosition > length) {
				throw new DataBufferException("Not enough data available.");
			}
			position = newPosition;
		}
		public void SkipString() {
			// Reads the 4-byte length prefix, then skips the body without decoding it.
			int count = ReadInt32();
			if (count < 0 || count > MaxLength) {
				throw new DataBufferException("Invalid length.");
			}
			Skip(count);
		}
		public byte ReadByte() {
			if (position >= length) {
				throw new DataBufferException("Not enough data available.");
			}
			byte value = view[position];
			position++;
			return value;
		}
		public void Read(byte[] buffer, int offset, int count) {
			if (count == 0) {
				return;
			}
			int newPosition = position + count;
			if (newPosition > length) {
				throw new DataBufferException("Not enough data available.");
			}
			view.ovner(position, count).prgdw(qtshy.wtdov<byte>(buffer, offset, count));
			position = newPosition;
		}
		public byte[] ReadBytes(int count) {
			byte[] result = new byte[count];
			Read(result, 0, count);
			return result;
		}
		/// <summary>
		/// Returns view.ovner over the next count bytes instead of a new array. A zero count
		/// returns ytorw without any checks.
		/// </summary>
		public jaimz<byte> ReadView(int count) {
			if (count == 0) {
				return jaimz<byte>.ytorw;
			}
			int newPosition = position + count;
			if (newPosition > length) {
				throw new DataBufferException("Not enough data available.");
			}
			jaimz<byte> result = view.ovner(position, count);
			position = newPosition;
			return result;
		}
		public byte[] ReadRemaining() {
			return ReadBytes(length - position);
		}
		/// <summary>
		/// Consumes bytes one at a time; bytes before the first nonzero one stay consumed. The
		/// factory's exception is thrown, or a DataBufferException when the factory returns null.
		/// </summary>
		public void ReadZeros(int count, System.Func<System.Exception> exceptionFactory) {
			for (int i = 0; i < count; i++) {
				if (ReadByte() != 0) {
					System.Exception error = exceptionFactory();
					if (error == null) {
						error = new DataBufferException("Zero data expected.");
					}
					throw error;
				}
			}
		}
		public void EnsureCapacity(int capacity) {
			if (view.ozxfu >= capacity) {
				return;
			}
			// Adding 4095 and masking with -4096 rounds up to a multiple of 4096: a request for
			// 5000 gives 9095 & -4096 = 8192. The existing bytes are passed to the new array with
			// prgdw before view is replaced.
			byte[] buffer = new byte[capacity + 4095 & -4096];
			view.prgdw((jaimz<byte>)buffer);
			view = (jaimz<byte>)buffer;
		}
		private void EnsureSpace(int count) {
			EnsureCapacity(position + count);
		}
		private void UpdateLength() {
			// Writes leave position after the last byte written; length grows only when that point
			// passes it, so overwriting inside the data keeps length.
			if (position > length) {
				length = position;
			}
		}
		public void WriteByte(byte value) {
			EnsureSpace(1);
			view[position++] = value;
			UpdateLength();
		}
		public void WriteBoolean(bool value) {
			EnsureSpace(1);
			view[position++] = value ? (byte)1 : (byte)0;
			UpdateLength();
		}
		public void WriteUInt16(ushort value) {
			EnsureSpace(2);
			// High byte first: 0x1234 is written as 0x12, 0x34.
			view[position++] = (byte)(value >> 8 & 255);
			view[position++] = (byte)(value & 255);
			UpdateLength();
		}
		public void WriteUInt32(uint value) {
			EnsureSpace(4);
			view[position++] = (byte)(value >> 24 & 255u);
			view[position++] = (byte)(value >> 16 & 255u);
			view[position++] = (byte)(value >> 8 & 255u);
			view[position++] = (byte)(value & 255u);
			UpdateLength();
		}
		public void WriteUInt32NativeOrder(uint value) {
			// On big-endian machines this equals WriteUInt32; on little-endian ones the low byte
			// goes first. The output thus follows machine order and pairs with
			// ReadUInt32NativeOrder, which does no reversal.
			if (!System.BitConverter.IsLittleEndian) {
				WriteUInt32(value);
				return;
			}
			EnsureSpace(4);
			view[position++] = (byte)(value & 255u);
			view[position++] = (byte)(value >> 8 & 255u);
			view[position++] = (byte)(value >> 16 & 255u);
			view[position++] = (byte)(value >> 24 & 255u);
			UpdateLength();
		}
		public void WriteUInt64(ulong value) {
			EnsureSpace(8);
			view[position++] = (byte)(value >> 56 & 255ul);
			view[position++] = (byte)(value >> 48 & 255ul);
			view[position++] = (byte)(value >> 40 & 255ul);
			view[position++] = (byte)(value >> 32 & 255ul);
			view[position++] = (byte)(value >> 24 & 255ul);
			view[position++] = (byte)(value >> 16 & 255ul);
			view[position++] = (byte)(value >> 8 & 255ul);
			view[position++] = (byte)(value & 255ul);
			UpdateLength();
		}
		public void Write(byte[] buffer, int offset, int count) {
			cpvbk.arlrq(buffer, offset, count);
			EnsureSpace(count);
			qtshy.wtdov<byte>(buffer, offset, count).prgdw(view.ovner(position, count));
			position += count;
			UpdateLength();
		}
		public void WriteNullTerminatedString(string value) {
			// No length prefix; the encoded bytes end with a single 0 byte.
			Write(encoding.GetBytes(value));
			WriteByte(0);
		}
		public void WriteZeros(int count) {
			EnsureSpace(count);
			for (int i = 0; i < count; i++) {
				view[position++] = 0;
			}
			UpdateLength();
		}
		public void WriteRepeated(byte value, int byteCount) {
			// Unlike WriteZeros, where a count of 0 writes nothing, a zero or negative count is
			// rejected here.
			if (byteCount <= 0) {
				throw new System.ArgumentOutOfRangeException("byteCount");
			}
			EnsureSpace(byteCount);
			for (int i = 0; i < byteCount; i++) {
				view[position++] = value;
			}
			UpdateLength();
		}
		public void WriteInt16(short value) {
			WriteUInt16((ushort)value);
		}
		public void WriteInt32(int value) {
			WriteUInt32((uint)value);
		}
		public void WriteInt32NativeOrder(int value) {
			WriteUInt32NativeOrder((uint)value);
		}
		public void WriteInt64(long value) {
			WriteUInt64((ulong)value);
		}
		public void Write(byte[] buffer) {
			Write(buffer, 0, buffer.Length);
		}
		public void WriteString(byte[] buffer, int offset, int count) {
			// The 4-byte big-endian length precedes the bytes, the layout ReadString and
			// ReadBinaryString expect.
			WriteInt32(count);
			Write(buffer, offset, count);
		}
		public void WriteString(byte[] data) {
			WriteInt32(data.Length);
			Write(data, 0, data.Length);
		}
		public void WriteString(string value) {
			byte[] data = encoding.GetBytes(value);
			WriteString(data, 0, data.Length);
		}
		public void WriteNameList(string[] names) {
			// A null array writes only a zero length, the same bytes as an empty string.
			if (names == null) {
				WriteInt32(0);
				return;
			}
			WriteString(string.Join(",", names));
		}
		public void WriteMPInt(byte[] value) {
			WriteMPInt(value, 0, value.Length);
		}
		public void WriteMPInt(byte[] value, int offset, int count) {
			// Leading zero bytes are dropped first. If the remaining top byte is 128 or more, a 0
			// byte is prepended and the length counts it; {0x00, 0x80, 0x01} gives offset 1 and
			// count 2, and the output is length 3, then 0x00, 0x80, 0x01.
			while (count > 0 && value[offset] == 0) {
				offset++;
				count--;
			}
			if (count == 0 || value[offset] >= 128) {
				WriteInt32(count + 1);
				WriteByte(0);
			}
			else {
				WriteInt32(count);
			}
			Write(value, offset, count);
		}
		public void WriteItem(zwhpy item) {
			item.ziyln(this);
		}
		public bool ReadBoolean() {
			return ReadByte() != 0;
		}
		public long ReadInt64() {
			Read(scratch, 0, 8);
			// BitConverter follows machine order, so on little-endian machines the big-endian
			// bytes are reversed before conversion.
			if (System.BitConverter.IsLittleEndian) {
				System.Array.Reverse(scratch, 0, 8);
			}
			return System.BitConverter.ToInt64(scratch, 0);
		}
		public ulong ReadUInt64() {
			Read(scratch, 0, 8);
			if (System.BitConverter.IsLittleEndian) {
				System.Array.Reverse(scratch, 0, 8);
			}
			return System.BitConverter.ToUInt64(scratch, 0);
		}
		public int ReadInt32() {
			Read(scratch, 0, 4);
			if (System.BitConverter.IsLittleEndian) {
				System.Array.Reverse(scratch, 0, 4);
			}
			return System.BitConverter.ToInt32(scratch, 0);
		}
		public int ReadInt32NativeOrder() {
			// No reversal, so this reads what WriteInt32NativeOrder wrote on the same kind of
			// machine.
			Read(scratch, 0, 4);
			return System.BitConverter.ToInt32(scratch, 0);
		}
		public uint ReadUInt32() {
			Read(scratch, 0, 4);
			if (System.BitConverter.IsLittleEndian) {
				System.Array.Reverse(scratch, 0, 4);
			}
			return System.BitConverter.ToUInt32(scratch, 0);
		}
		public uint ReadUInt32NativeOrder() {
			Read(scratch, 0, 4);
			return System.BitConverter.ToUInt32(scratch, 0);
		}
		public short ReadInt16() {
			Read(scratch, 0, 2);
			if (System.BitConverter.IsLittleEndian) {
				System.Array.Reverse(scratch, 0, 2);
			}
			return System.BitConverter.ToInt16(scratch, 0);
		}
		public ushort ReadUInt16() {
			Read(scratch, 0, 2);
			if (System.BitConverter.IsLittleEndian) {
				System.Array.Reverse(scratch, 0, 2);
			}
			return System.BitConverter.ToUInt16(scratch, 0);
		}
		public byte[] ReadBinaryString() {
			// The length prefix is bounded by MaxLength before the array is allocated.
			int count = ReadInt32();
			if (count < 0 || count > MaxLength) {
				throw new DataBufferException("Invalid length.");
			}
			byte[] result = new byte[count];
			Read(result, 0, count);
			return result;
		}
		public string ReadNullTerminatedString() {
			int start;
			// GetArray gives the array and the offset of the current position. The loop counts
			// bytes up to and including the 0 terminator, and the decoded text excludes it (end -
			// start - 1). If no 0 is found before length, it throws with position already moved
			// over the scanned bytes.
			byte[] array = GetArray(out start);
			int end = start;
			byte current;
			do {
				if (position >= length) {
					throw new DataBufferException("Not enough data available.");
				}
				current = view[position];
				position++;
				end++;
			} while (current != 0);
			return encoding.GetString(array, start, end - start - 1);
		}
		public string ReadString() {
			return ReadStringCore(true);
		}
		private string ReadStringCore(bool useEncodingTools) {
			// Length and availability are checked before decoding. The body bytes are consumed
			// only after decoding returns, while the 4-byte prefix is already consumed.
			// useEncodingTools chooses Rebex.EncodingTools.wuxpl over encoding.GetString.
			int count = ReadInt32();
			if (count < 0 || count > MaxLength) {
				throw new DataBufferException("Invalid length");
			}
			int newPosition = position + count;
			if (newPosition > length) {
				throw new DataBufferException("Not enough data available.");
			}
			if (count == 0) {
				return "";
			}
			int offset;
			byte[] array = GetArray(out offset);
			string result;
			if (useEncodingTools) {
				result = Rebex.EncodingTools.wuxpl(encoding, array, offset, count);
			}
			else {
				result = encoding.GetString(array, offset, count);
			}
			position = newPosition;
			return result;
		}
		private byte[] GetArray(out int offset) {
			// When the view is gutqy, the array comes from miubr() and the offset is position
			// itself; otherwise the array is lnuqj and mlcbp is added so the offset points into
			// it.
			bool copy = view.gutqy;
			byte[] array = copy ? view.miubr() : view.lnuqj;
			offset = copy ? position : position + view.mlcbp;
			return array;
		}
		public string ReadStringDirect() {
			return ReadStringCore(false);
		}
		public jaimz<byte> GetBufferView() {
			return view;
		}
		public jaimz<byte> DetachBufferView() {
			// The caller takes the current view; this buffer is left with ytorw and zero position
			// and length.
			jaimz<byte> previous = view;
			view = jaimz<byte>.ytorw;
			Reset();
			return previous;
		}
		public jaimz<byte> ReplaceBufferView(jaimz<byte> arrayView) {
			// The new view becomes the full readable data from position 0, and the old view is
			// returned to the caller.
			jaimz<byte> previous = view;
			position = 0;
			length = arrayView.ozxfu;
			view = arrayView;
			return previous;
		}
		public string[] ReadNameList() {
			// Splits on commas; an empty string gives one empty element, not an empty array.
			return ReadString().Split(',');
		}
		public byte[] ReadMPInt() {
			// The length limit here is 4096, not MaxLength. Leading zero bytes are consumed and
			// dropped, so a zero length or all-zero body gives an empty array; length 3 with bytes
			// 00 80 01 returns {0x80, 0x01}.
			int count = ReadInt32();
			if (count < 0 || count > 4096) {
				throw new DataBufferException("Invalid length.");
			}
			byte first;
			do {
				if (count == 0) {
					return new byte[0];
				}
				first = ReadByte();
				count--;
			} while (first == 0);
			byte[] result = new byte[count + 1];
			result[0] = first;
			Read(result, 1, count);
			return result;
		}
	}
}
