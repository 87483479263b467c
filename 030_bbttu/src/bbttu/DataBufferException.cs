/*
 * Thrown by DataBuffer for short data, bad lengths or unavailable buffers.
 */
namespace bbttu {
	internal class DataBufferException : System.InvalidOperationException {
		public DataBufferException(string message) : base(message) {}
	}
}
