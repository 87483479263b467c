/*
 * Declares small internal contracts: read-only property bags, completion checks, text formatting,
 * indexed lists, a sequential packet reader, message handling, mode switches, log sinks, region
 * painting, settings storage, channel factories, reflective property access, an async queue and
 * interface lookup. Each one defines only a shape, leaving the behaviour to implementers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using bbttu;

namespace Rebex.Internal {
	internal interface IPropertyBag {
		object this[string key] { get; }
		ICollection<string> Keys { get; }
		ICollection<object> Values { get; }
		bool ContainsKey(string key);
		IEnumerator<KeyValuePair<string, object>> GetEnumerator();
	}

	internal interface IPropertyBagOwner {
		IPropertyBag Properties { get; }
	}

	internal interface ICompletable {
		bool IsFinished { get; }
	}

	internal interface ITextFormatter {
		bool IsEnabled { get; }
		void Format(StringBuilder input, StringBuilder output);
	}

	internal interface IIndexedList<T> {
		T this[int index] { get; }
		int Count { get; }
	}

	/// <summary>
	/// Position and Length describe the read cursor and the data size. Position has a setter, so
	/// callers can move the cursor directly, and the typed readers decode values such as integers,
	/// blobs, strings, name lists and mpints from the data.
	/// </summary>
	internal interface IPacketReader : IDisposable {
		int Length { get; }
		int Position { get; set; }
		void Skip(int count);
		byte ReadByte();
		void Read(byte[] buffer, int offset, int count);
		byte[] ReadBytes(int count);
		jaimz<byte> ReadSegment(int count);
		byte[] ReadRemaining();
		bool ReadBoolean();
		long ReadInt64();
		ulong ReadUInt64();
		int ReadInt32();
		uint ReadUInt32();
		short ReadInt16();
		ushort ReadUInt16();
		byte[] ReadBlob();
		string ReadString();
		string ReadAsciiString();
		string[] ReadNameList();
		byte[] ReadMpint();
		string ReadUtf8String();
		jaimz<byte> ReadBlobSegment();
		jaimz<byte> ReadMpintSegment();
		jaimz<byte> ReadBlobSegment(jaimz<byte> buffer);
	}

	internal interface IMessageHandler {
		void Handle(ProtocolMessage message);
	}

	internal interface IModeSwitch {
		SwitchMode Mode { get; }
		bool Enabled { get; set; }
	}

	/// <summary>
	/// Level is exposed alongside Write. The second Write overload also carries a byte range, given
	/// as buffer, offset and count.
	/// </summary>
	internal interface ILogSink {
		Rebex.LogLevel Level { get; }
		void Write(Rebex.LogLevel level, string source, string message);
		void Write(Rebex.LogLevel level, string source, string message, byte[] buffer, int offset, int count);
	}

	internal interface IRegionPainter {
		void Paint(int x, int y, int width, int height, int flags);
	}

	internal interface ISettingStore {
		object GetValue(string name);
		void SetValue(string name, object value);
	}

	internal interface IChannelFactory : IProtocolComponent {
		ProtocolChannel CreateChannel();
	}

	internal interface IPropertyAccessor {
		T GetProperty<T>(object target, string name);
		void SetProperty<T>(object target, string name, T value);
	}

	/// <summary>
	/// Enqueue comes in synchronous and Task-returning forms, and only DequeueAsync takes a
	/// CancellationToken.
	/// </summary>
	internal interface IAsyncQueue<T> : IDisposable {
		void Enqueue(T item);
		Task EnqueueAsync(T item);
		Task<T> DequeueAsync(CancellationToken cancellationToken);
		T[] ToArray();
	}

	/// <summary>
	/// The class constraint limits TInterface to reference types, so null is available as a result
	/// when an interface is not provided.
	/// </summary>
	internal interface IInterfaceProvider {
		TInterface GetInterface<TInterface>() where TInterface : class;
	}
}
