using System;
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

internal static class SequenceGenerators
{
	internal sealed class ScrambledSequence : IIterable<int>, IEnumerableBase, IIterator<int>, IDisposal, IEnumeratorBase
	{
		private int state;

		private int current;

		private int initialThreadId;

		private int activeBaseValue;

		public int BaseValue;

		private int remaining;

		private IIterator<int> inner;

		[DebuggerHidden]
		public ScrambledSequence(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposal.Dispose()
		{
			int num = state;
			if (num == -3 || num == 1)
			{
				try
				{
				}
				finally
				{
					ReleaseInner();
				}
			}
		}

		bool IEnumeratorBase.MoveNext()
		{
			bool completed = false;
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					remaining = 7;
					inner = ((IIterable<int>)new MixingSequence(-2)
					{
						Count = activeBaseValue
					}).GetEnumerator();
					state = -3;
					break;
				case 1:
					state = -3;
					if (remaining == 0)
					{
						ReleaseInner();
						completed = true;
						return false;
					}
					break;
				default:
					completed = true;
					return false;
				}
				if (inner.MoveNext())
				{
					int num = inner.Current() ^ activeBaseValue;
					if ((num & 3) == 0)
					{
						num ^= 2005660044;
					}
					remaining = remaining - 1;
					if ((num & 0xF) == 0)
					{
						num ^= -1189707964;
					}
					current = num;
					state = 1;
					completed = true;
					return true;
				}
				ReleaseInner();
				inner = null;
				completed = true;
				return false;
			}
			finally
			{
				if (!completed)
				{
					((IDisposal)this).Dispose();
				}
			}
		}

		private void ReleaseInner()
		{
			state = -1;
			if (inner != null)
			{
				inner.Dispose();
			}
		}

		[DebuggerHidden]
		int IIterator<int>.Current()
		{
			return current;
		}

		[DebuggerHidden]
		void IEnumeratorBase.Reset()
		{
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		object IEnumeratorBase.Current()
		{
			return current;
		}

		[DebuggerHidden]
		IIterator<int> IIterable<int>.GetEnumerator()
		{
			SequenceGenerators.ScrambledSequence obj;
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				obj = this;
			}
			else
			{
				obj = new SequenceGenerators.ScrambledSequence(0);
			}
			obj.activeBaseValue = BaseValue;
			return obj;
		}

		[DebuggerHidden]
		IEnumeratorBase IEnumerableBase.GetEnumeratorUntyped()
		{
			return ((IIterable<int>)this).GetEnumerator();
		}
	}

	internal sealed class DoublingSequence : IIterable<int>, IEnumerableBase, IIterator<int>, IDisposal, IEnumeratorBase
	{
		private int state;

		private int current;

		private int initialThreadId;

		private int value;

		[DebuggerHidden]
		public DoublingSequence(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposal.Dispose()
		{
		}

		bool IEnumeratorBase.MoveNext()
		{
			switch (state)
			{
			default:
				return false;
			case 0:
				state = -1;
				value = 1;
				break;
			case 1:
				state = -1;
				value += value;
				if (value == 64)
				{
					value = 5;
				}
				break;
			}
			current = value;
			state = 1;
			return true;
		}

		[DebuggerHidden]
		int IIterator<int>.Current()
		{
			return current;
		}

		[DebuggerHidden]
		void IEnumeratorBase.Reset()
		{
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		object IEnumeratorBase.Current()
		{
			return current;
		}

		[DebuggerHidden]
		IIterator<int> IIterable<int>.GetEnumerator()
		{
			SequenceGenerators.DoublingSequence obj;
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				obj = this;
			}
			else
			{
				obj = new SequenceGenerators.DoublingSequence(0);
			}
			return obj;
		}

		[DebuggerHidden]
		IEnumeratorBase IEnumerableBase.GetEnumeratorUntyped()
		{
			return ((IIterable<int>)this).GetEnumerator();
		}
	}

	internal sealed class MixingSequence : IIterable<int>, IEnumerableBase, IIterator<int>, IDisposal, IEnumeratorBase
	{
		private int state;

		private int current;

		private int initialThreadId;

		private int remaining;

		public int Count;

		private int previous;

		private int value;

		private IIterator<int> inner;

		private int mix;

		[DebuggerHidden]
		public MixingSequence(int initialState)
		{
			state = initialState;
			initialThreadId = Thread.CurrentThread.ManagedThreadId;
		}

		[DebuggerHidden]
		void IDisposal.Dispose()
		{
			int num = state;
			if (num == -3 || num == 1)
			{
				try
				{
				}
				finally
				{
					ReleaseInner();
				}
			}
		}

		bool IEnumeratorBase.MoveNext()
		{
			bool completed = false;
			try
			{
				switch (state)
				{
				case 0:
					state = -1;
					previous = 0;
					value = 1;
					inner = ((IIterable<int>)new DoublingSequence(-2)).GetEnumerator();
					state = -3;
					break;
				case 1:
					state = -3;
					remaining = remaining - 1;
					if (remaining == 0)
					{
						ReleaseInner();
						completed = true;
						return false;
					}
					int last = value;
					value = last + previous + remaining ^ -1358275320 + mix;
					previous = last;
					break;
				default:
					completed = true;
					return false;
				}
				if (inner.MoveNext())
				{
					mix = inner.Current();
					current = value;
					state = 1;
					completed = true;
					return true;
				}
				ReleaseInner();
				inner = null;
				completed = true;
				return false;
			}
			finally
			{
				if (!completed)
				{
					((IDisposal)this).Dispose();
				}
			}
		}

		private void ReleaseInner()
		{
			state = -1;
			if (inner != null)
			{
				inner.Dispose();
			}
		}

		[DebuggerHidden]
		int IIterator<int>.Current()
		{
			return current;
		}

		[DebuggerHidden]
		void IEnumeratorBase.Reset()
		{
			throw new NotSupportedException();
		}

		[DebuggerHidden]
		object IEnumeratorBase.Current()
		{
			return current;
		}

		[DebuggerHidden]
		IIterator<int> IIterable<int>.GetEnumerator()
		{
			SequenceGenerators.MixingSequence obj;
			if (state == -2 && initialThreadId == Thread.CurrentThread.ManagedThreadId)
			{
				state = 0;
				obj = this;
			}
			else
			{
				obj = new SequenceGenerators.MixingSequence(0);
			}
			obj.remaining = Count;
			return obj;
		}

		[DebuggerHidden]
		IEnumeratorBase IEnumerableBase.GetEnumeratorUntyped()
		{
			return ((IIterable<int>)this).GetEnumerator();
		}
	}
}
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class StringResources
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal StringResources()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceManager, null))
		{
			resourceManager = new ResourceManager(EncodedStrings.GetDecodedString(-518711830), typeof(StringResources).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return resourceCulture;
	}

	internal static void SetCulture(CultureInfo culture)
	{
		resourceCulture = culture;
	}

	internal static string GetCompanyString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712041), resourceCulture);
	}

	internal static string GetFullAgentNameString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712059), resourceCulture);
	}

	internal static string GetFullAppNameString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712007), resourceCulture);
	}

	internal static string GetHomepageString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712021), resourceCulture);
	}

	internal static string GetIncludeAboutDetailsString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518711976), resourceCulture);
	}

	internal static string GetIncludeLinksString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518711950), resourceCulture);
	}

	internal static string GetIsCustomString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518711961), resourceCulture);
	}

	internal static string GetMsiSetupString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712172), resourceCulture);
	}

	internal static string GetRemoteAgentCloudConnectDocLinkString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712187), resourceCulture);
	}

	internal static string GetRemoteServiceMsiSetupString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712152), resourceCulture);
	}

	internal static string GetShortAppNameString()
	{
		return GetResourceManager().GetString(EncodedStrings.GetDecodedString(-518712124), resourceCulture);
	}
}
internal static partial class EncodedStrings
{
	private static byte[] publicKeyToken;

	private static ResourceStreamReader reader;

	private static short keyLength;

	private static int keySeed;

	private static ConcurrentDictionary<int, string> cache;

	private static int checkValue;

	private static byte[] sharedKey;

	private static int derivedKey;

	private static ProtectionFlags protectionFlags;

	[MethodImpl(MethodImplOptions.NoInlining)]
	static EncodedStrings()
	{
		int num = -1550919833;
		int num2 = -1649689198 + num;
		cache = new ConcurrentDictionary<int, string>();
		protectionFlags = ProtectionFlags.Initialized | protectionFlags;
		keySeed += -~-~-~-~~-~(1981112704 - num - num2);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static string GetDecodedString(int id)
	{
		if (cache.TryGetValue(id, out var value))
		{
			return value;
		}
		return DecodeString(id, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string DecodeString(int id, bool addToCache)
	{
		int num = 720230260;
		int num2 = -1373372073 ^ num;
		bool lookUpFirst = false;
		while (true)
		{
			string cached;
			if (lookUpFirst && cache.TryGetValue(id, out cached))
			{
				return cached;
			}
			lookUpFirst = true;
			int key;
			int position;
			int length;
			int options;
			int stateCopy;
			int expectedState;
			int adjustedState;
			byte[] stringKey;
			byte[] data;
			byte[] token;
			lock (cache)
			{
				if (reader == null)
				{
					Assembly executingAssembly = Assembly.GetExecutingAssembly();
					checkValue |= -1345306599 - num - num2;
					StringBuilder stringBuilder = new StringBuilder();
					int num3 = -1113675851 + num + num2;
					stringBuilder.Append((char)(byte)num3).Append((char)(byte)(num3 >> 24)).Append((char)(byte)(num3 >> 8)).Append((char)(byte)(num3 >> 16));
					num3 = -435064036 ^ num ^ num2;
					stringBuilder.Append((char)(byte)(num3 >> 8)).Append((char)(byte)(num3 >> 24)).Append((char)(byte)(num3 >> 16)).Append((char)(byte)num3);
					num3 = -1500879978 - num + num2;
					stringBuilder.Append((char)(byte)(num3 >> 16)).Append((char)(byte)num3).Append((char)(byte)(num3 >> 8));
					Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(stringBuilder.ToString());
					if (manifestResourceStream == null)
					{
						return id.ToString(CultureInfo.InvariantCulture);
					}
					reader = new ResourceStreamReader(manifestResourceStream);
					short sharedKeyLength = (short)(reader.ReadInt16() ^ (short)(-~-~~-(-~~(num + 1507594202 - num2))));
					if (sharedKeyLength == 0)
					{
						keyLength = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-~((num ^ 1373120715) + num2)));
					}
					else
					{
						sharedKey = reader.ReadBytes(sharedKeyLength);
					}
					AssemblyName assemblyName = GetAssemblyName(executingAssembly);
					publicKeyToken = GetPublicKeyToken(assemblyName);
					key = keySeed;
					keySeed = 0;
					key ^= num + -994915733 ^ num2;
					int scrambleBase = key ^ -1949742944 - num - num2;
					int accumulator = ((num ^ 1373366782) + num2) * scrambleBase % (num + 1535331484 - num2);
					int sequenceBase = accumulator;
					int step = (num ^ 1373371686) + num2;
					IIterator<int> enumerator = ((IIterable<int>)new SequenceGenerators.ScrambledSequence(-1346916971 - num - num2)
					{
						BaseValue = sequenceBase
					}).GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							int item = enumerator.Current();
							accumulator ^= item - step;
							step -= accumulator + 3 >> 8;
						}
					}
					finally
					{
						if (enumerator != null)
						{
							enumerator.Dispose();
						}
					}
					int sequenceResult = accumulator;
					key ^= (1507157917 + num ^ num2) + -~-~-~~-~(-1507590112 - num + num2);
					key ^= -~~-(-~~-(-~~((num ^ 1328199771) - num2)));
					key = sequenceResult + key;
					checkValue = checkValue & (1615352285 + num ^ num2) ^ -1346910181 - num - num2;
					derivedKey = key;
					if (((int)protectionFlags & -~~-~-~-~(num + 1346916950 + num2)) == 0)
					{
						checkValue = num ^ -1373328659 ^ num2;
					}
				}
				else
				{
					key = derivedKey;
				}
				if (checkValue == 1346960931 + num + num2)
				{
					char[] array = new char[3]
					{
						(char)(-1373372145 ^ num ^ num2),
						'0',
						(char)(1346917057 + num + num2)
					};
					return new string(array);
				}
				position = id ^ (-911904671 ^ num ^ num2) ^ key;
				position ^= 1675741955 + num - num2;
				reader.GetStream().Position = position;
				if (sharedKey != null)
				{
					stringKey = sharedKey;
				}
				else
				{
					short stringKeyLength;
					if (keyLength == -1)
					{
						stringKeyLength = (short)(reader.ReadInt16() ^ (-1507588271 - num ^ num2) ^ position);
					}
					else
					{
						stringKeyLength = keyLength;
					}
					if (stringKeyLength == 0)
					{
						stringKey = null;
					}
					else
					{
						stringKey = reader.ReadBytes(stringKeyLength);
						for (int i = 0; i != stringKey.Length; i++)
						{
							stringKey[i] ^= (byte)(derivedKey >> ((3 & i) << 3));
						}
					}
				}
				length = reader.ReadInt32() ^ position ^ -~~-(-~~-(-~~(num + 1513664986 - num2))) ^ key;
				if (length == (num ^ 1373372073 ^ num2))
				{
					byte[] redirect = reader.ReadBytes(4);
					id = -1352992148 - num - num2 ^ key;
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
					continue;
				}
				stateCopy = checkValue;
				expectedState = -1371764271 ^ num ^ num2;
				options = length;
				adjustedState = stateCopy - 12;
				length &= -1078481514 - num - num2;
				data = reader.ReadBytes(length);
				token = publicKeyToken;
			}
			bool isAscii = (options & (774111575 ^ num ^ num2)) != 0;
			bool isCompressed = (options & -810046057 - num - num2) != 0;
			bool skipCache = (options & (-1847853399 ^ num) + num2) != 0;
			byte[] keyBytes = stringKey;
			byte[] buffer = data;
			byte keyByte = keyBytes[1];
			int count = buffer.Length;
			byte previous = (byte)(11 + count ^ 7 + keyByte);
			uint state = (keyBytes[0] | (uint)keyBytes[2] << 8) + ((uint)previous << 3);
			ushort pad = 0;
			int index = 0;
			while (index < count)
			{
				if ((index & 1) == 0)
				{
					state = state * (uint)(1507803820 + num - num2) + (uint)(-1344462764 - num ^ num2);
					pad = (ushort)(state >> 16);
				}
				byte padByte = (byte)pad;
				pad >>= 8;
				byte current = buffer[index];
				buffer[index] = (byte)(current ^ keyByte ^ previous + 3 ^ padByte);
				index++;
				previous = current;
			}
			if ((token != null) != (expectedState != stateCopy))
			{
				for (int j = 0; j < length; j++)
				{
					byte tokenByte = token[j & 7];
					tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
					buffer[j] = (byte)(buffer[j] ^ tokenByte);
				}
			}
			int charCount;
			byte[] plain;
			if (!isCompressed)
			{
				charCount = length;
				plain = buffer;
			}
			else
			{
				charCount = buffer[2] | buffer[0] << 16 | buffer[3] << 8 | buffer[1] << 24;
				plain = new byte[charCount];
				Decompress(buffer, 4, plain);
			}
			string text;
			if (isAscii && adjustedState == expectedState - 12)
			{
				char[] chars = new char[charCount];
				for (int k = 0; k < charCount; k++)
				{
					chars[k] = (char)plain[k];
				}
				text = new string(chars);
			}
			else
			{
				text = Encoding.Unicode.GetString(plain, 0, plain.Length);
			}
			adjustedState += (num ^ -1373371946) - num2 + (adjustedState & 3) << 5;
			if (adjustedState != expectedState - 12 + (-1507589680 - num + num2 + (expectedState - 12 & 3) << 5))
			{
				int fallback = length + id ^ (num + 1507443943 ^ num2) ^ adjustedState & -1507588514 - num + num2;
				StringBuilder formatBuilder = new StringBuilder();
				int formatChar = (num ^ -1373372145) - num2;
				formatBuilder.Append((char)(byte)formatChar);
				text = fallback.ToString(formatBuilder.ToString());
			}
			if (!skipCache & addToCache)
			{
				text = string.Intern(text);
				cache[id] = text;
				if (cache.Count == 18)
				{
					lock (cache)
					{
						if (reader != null)
						{
							reader.CloseStream();
							reader = null;
							sharedKey = null;
							publicKeyToken = null;
						}
					}
				}
			}
			return text;
		}
	}

	private static AssemblyName GetAssemblyName(Assembly assembly)
	{
		try
		{
			return assembly.GetName();
		}
		catch
		{
			return new AssemblyName(assembly.FullName);
		}
	}

	private static byte[] GetPublicKeyToken(AssemblyName assemblyName)
	{
		byte[] array = assemblyName.GetPublicKeyToken();
		if (array != null && array.Length == 0)
		{
			array = null;
		}
		return array;
	}

	private static void Decompress(byte[] source, int offset, byte[] destination)
	{
		int written = 0;
		int control = 0;
		int mask = 128;
		int total = destination.Length;
		while (written < total)
		{
			if ((mask <<= 1) == 256)
			{
				mask = 1;
				control = source[offset++];
			}
			if ((control & mask) != 0)
			{
				int run = (source[offset] >> 2) + 3;
				int distance = ((source[offset] << 8) | source[offset + 1]) & 0x3FF;
				offset += 2;
				int from = written - distance;
				if (from < 0)
				{
					return;
				}
				while (--run >= 0 && written < total)
				{
					destination[written++] = destination[from++];
				}
			}
			else
			{
				destination[written++] = source[offset++];
			}
		}
	}

	private sealed class ResourceStreamReader
	{
		private Stream stream;

		private byte[] buffer;

		public ResourceStreamReader(Stream stream)
		{
			this.stream = stream;
			buffer = new byte[4];
		}

		public Stream GetStream()
		{
			return stream;
		}

		public short ReadInt16()
		{
			FillBuffer(2);
			return (short)(buffer[0] | buffer[1] << 8);
		}

		public int ReadInt32()
		{
			FillBuffer(4);
			return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
		}

		private static void ThrowEndOfStream()
		{
			throw new EndOfStreamException();
		}

		private void FillBuffer(int count)
		{
			int offset = 0;
			int read = 0;
			if (count == 1)
			{
				read = stream.ReadByte();
				if (read == -1)
				{
					ThrowEndOfStream();
				}
				buffer[0] = (byte)read;
				return;
			}
			do
			{
				read = stream.Read(buffer, offset, count - offset);
				if (read == 0)
				{
					ThrowEndOfStream();
				}
				offset += read;
			}
			while (offset < count);
		}

		public void CloseStream()
		{
			Stream current = stream;
			stream = null;
			if (current != null)
			{
				current.Close();
			}
			buffer = null;
		}

		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] result = new byte[count];
			int offset = 0;
			do
			{
				int read = stream.Read(result, offset, count);
				if (read == 0)
				{
					break;
				}
				offset += read;
				count -= read;
			}
			while (count > 0);
			if (offset != result.Length)
			{
				byte[] trimmed = new byte[offset];
				Buffer.BlockCopy(result, 0, trimmed, 0, offset);
				result = trimmed;
			}
			return result;
		}
	}
}
namespace CaldeRia.Branding
{
	public class BrandingManager
	{
		private static bool isCustom;

		private static string fullAppName;

		private static string fullAgentName;

		private static string shortAppName;

		private static string company;

		private static string msiSetup;

		private static string remoteServiceMsiSetup;

		private static string homepage;

		private static bool includeLinks;

		private static bool includeAboutDetails;

		private static string releaseFolder;

		private static string shortServiceName;

		private static string fullServiceName;

		private static string remoteAgentCloudConnectDocLink;

		static BrandingManager()
		{
			SetIsCustom(StringResources.GetIsCustomString() == EncodedStrings.GetDecodedString(-518711915));
			SetShortAppName(StringResources.GetShortAppNameString());
			SetFullAppName(StringResources.GetFullAppNameString());
			SetFullAgentName(StringResources.GetFullAgentNameString());
			SetCompany(StringResources.GetCompanyString());
			SetMsiSetup(StringResources.GetMsiSetupString());
			SetRemoteServiceMsiSetup(StringResources.GetRemoteServiceMsiSetupString());
			SetHomepage(StringResources.GetHomepageString());
			SetIncludeLinks(StringResources.GetIncludeLinksString() == EncodedStrings.GetDecodedString(-518711915));
			SetIncludeAboutDetails(StringResources.GetIncludeAboutDetailsString() == EncodedStrings.GetDecodedString(-518711915));
			SetRemoteAgentCloudConnectDocLink(StringResources.GetRemoteAgentCloudConnectDocLinkString());
			UpdateDerivedNames();
		}

		public static bool IsCustom
		{
			get
			{
				return isCustom;
			}
		}

		private static void SetIsCustom(bool value)
		{
			isCustom = value;
		}

		public static string FullAppName => fullAppName;

		private static void SetFullAppName(string value)
		{
			fullAppName = value;
		}

		public static string FullAgentName => fullAgentName;

		private static void SetFullAgentName(string value)
		{
			fullAgentName = value;
		}

		public static string ShortAppName => shortAppName;

		private static void SetShortAppName(string value)
		{
			shortAppName = value;
		}

		public static string Company => company;

		private static void SetCompany(string value)
		{
			company = value;
		}

		public static string MsiSetup => msiSetup;

		private static void SetMsiSetup(string value)
		{
			msiSetup = value;
		}

		public static string RemoteServiceMsiSetup => remoteServiceMsiSetup;

		private static void SetRemoteServiceMsiSetup(string value)
		{
			remoteServiceMsiSetup = value;
		}

		public static string Homepage => homepage;

		private static void SetHomepage(string value)
		{
			homepage = value;
		}

		public static bool IncludeLinks => includeLinks;

		private static void SetIncludeLinks(bool value)
		{
			includeLinks = value;
		}

		public static bool IncludeAboutDetails => includeAboutDetails;

		private static void SetIncludeAboutDetails(bool value)
		{
			includeAboutDetails = value;
		}

		public static string ReleaseFolder => releaseFolder;

		private static void SetReleaseFolder(string value)
		{
			releaseFolder = value;
		}

		public static string ShortServiceName => shortServiceName;

		private static void SetShortServiceName(string value)
		{
			shortServiceName = value;
		}

		public static string FullServiceName => fullServiceName;

		private static void SetFullServiceName(string value)
		{
			fullServiceName = value;
		}

		public static string RemoteAgentCloudConnectDocLink => remoteAgentCloudConnectDocLink;

		private static void SetRemoteAgentCloudConnectDocLink(string value)
		{
			remoteAgentCloudConnectDocLink = value;
		}

		public static void Init()
		{
		}

		public static void InitCustomName(string shortAppName)
		{
			SetShortAppName(shortAppName);
			UpdateDerivedNames();
		}

		private static void UpdateDerivedNames()
		{
			SetReleaseFolder(ShortAppName.ToLower().Replace(EncodedStrings.GetDecodedString(-518711907), string.Empty));
			SetShortServiceName(ShortAppName + EncodedStrings.GetDecodedString(-518711931));
			SetFullServiceName(FullAppName + EncodedStrings.GetDecodedString(-518711885));
		}

		public static string GetCopyright()
		{
			if (IncludeAboutDetails)
			{
				return EncodedStrings.GetDecodedString(-518711904);
			}
			return string.Empty;
		}

		public static string Apply(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			text = text.Replace(EncodedStrings.GetDecodedString(-518711818), FullAppName);
			return text;
		}
	}
}
