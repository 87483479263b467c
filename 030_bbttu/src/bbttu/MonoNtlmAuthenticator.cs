/*
 * Builds an NTLM authenticator on top of the Mono.Security assembly, which it loads at run time by
 * strong name. Create returns null when the assembly or any of its four NTLM types is missing.
 * Otherwise it picks a subclass by whether Type3Message has a constructor taking a Type2Message.
 * The constructor normalises credentials once, and subclasses read them through protected getters
 * and drive the messages with the reflection helpers. GetNextToken is the public entry point and
 * forwards to ProcessChallenge.
 */
using System;
using System.Reflection;
namespace bbttu {
	// NTLM authentication abstraction layer
	internal abstract class MonoNtlmAuthenticator : IDisposable {
		private Type flagsType;
		protected Type FlagsType {
			get {
				return flagsType;
			}
			private set {
				flagsType = value;
			}
		}
		private Type type1MessageType;
		protected Type Type1MessageType {
			get {
				return type1MessageType;
			}
			private set {
				type1MessageType = value;
			}
		}
		private Type type2MessageType;
		protected Type Type2MessageType {
			get {
				return type2MessageType;
			}
			private set {
				type2MessageType = value;
			}
		}
		private Type type3MessageType;
		protected Type Type3MessageType {
			get {
				return type3MessageType;
			}
			private set {
				type3MessageType = value;
			}
		}
		private string userName;
		protected string UserName {
			get {
				return userName;
			}
			private set {
				userName = value;
			}
		}
		private string userDomain;
		protected string UserDomain {
			get {
				return userDomain;
			}
			private set {
				userDomain = value;
			}
		}
		private string password;
		protected string Password {
			get {
				return password;
			}
			private set {
				password = value;
			}
		}
		public static MonoNtlmAuthenticator Create(
			string p0,
			string p1,
			string p2) {
			Type flags = null;
			Type type1 = null;
			Type type2 = null;
			Type type3 = null;
			Assembly assembly;
			// Any exception from loading the assembly or looking up the types is swallowed and
			// reported as a null result, so callers must check for null.
			try {
				AssemblyName assemblyName = new AssemblyName(
"Mono.Security, Version=2.0.0.0, Culture=neutral, " +
"PublicKeyToken=0738eb9f132ed756");
				assembly = Assembly.Load(assemblyName);
				flags = assembly.GetType(
"Mono.Security.Protocol.Ntlm.NtlmFlags");
				type1 = assembly.GetType(
"Mono.Security.Protocol.Ntlm.Type1Message");
				type2 = assembly.GetType(
"Mono.Security.Protocol.Ntlm.Type2Message");
				type3 = assembly.GetType(
"Mono.Security.Protocol.Ntlm.Type3Message");
			} catch {
				return null;
			}
			if ((flags == null)
					|| (type1 == null)
					|| (type2 == null)
					|| (type3 == null)) {
				return null;
			}
			// The legacy subclass is used only when no Type3Message constructor takes exactly one
			// Type2Message argument.
			if (type3.GetConstructor(
					new Type[] { type2 }) == null) {
				return new LegacyMonoNtlmAuthenticator(
					p0,
					p1,
					p2,
					flags,
					type1,
					type2,
					type3
				);
			}
			return new ReflectionNtlmAuthenticator(
				p0,
				p1,
				p2,
				flags,
				type1,
				type2,
				type3
			);
		}
		public MonoNtlmAuthenticator(
			string userName,
			string password,
			string userDomain,
			Type flagsType,
			Type type1MessageType,
			Type type2MessageType,
			Type type3MessageType) {
			FlagsType = flagsType;
			Type1MessageType = type1MessageType;
			Type2MessageType = type2MessageType;
			Type3MessageType = type3MessageType;
			int separator = userName.IndexOf('\\');
			if (separator < 0) {
				separator = userName.IndexOf('/');
			}
			if (separator >= 0) {
				userDomain = userName.Substring(0, separator);
				userName = userName.Substring(separator + 1);
			}
			// Null and empty passwords both become the empty string, and a null domain becomes
			// empty too, so subclasses never see null in these.
			if ((password == null)
					|| (password.Length == 0)) {
				password = "";
			}
			if (userDomain == null) {
				userDomain = "";
			}
			UserName = userName;
			UserDomain = userDomain;
			Password = password;
		}
		public byte[] GetNextToken(byte[] p0, out bool p1) {
			try {
				return ProcessChallenge(p0, out p1);
			} catch (TargetInvocationException ex) {
				throw (new NotSupportedException(
"Unable to perform NTLM authentication on this platform.",
					ex));
			}
		}
		protected abstract byte[] ProcessChallenge(byte[] challenge, out bool isComplete);
		protected object CreateInstance(Type p0, params object[] p1) {
			// An empty argument list is passed as null so that Activator uses the parameterless
			// constructor.
			if (p1.Length == 0) {
				p1 = null;
			}
			return Activator.CreateInstance(p0, p1);
		}
		protected void SetProperty(
			object p0,
			string p1,
			object p2) {
			// Non-public instance properties are searched too, unlike GetProperty, which finds
			// public ones only. A missing property is reported as NotSupportedException.
			PropertyInfo property = p0.GetType().GetProperty(p1,
				BindingFlags.Instance |
				BindingFlags.Public |
				BindingFlags.NonPublic);
			if (property == null) {
				throw (new NotSupportedException(
"Unable to perform NTLM authentication on this platform."));
			}
			property.SetValue(p0, p2, null);
		}
		protected object GetProperty(object p0, string p1) {
			PropertyInfo property = p0.GetType().GetProperty(p1);
			if (property == null) {
				throw (new NotSupportedException(
"Unable to perform NTLM authentication on this platform."));
			}
			return property.GetValue(p0, null);
		}
		public void Dispose() {
		}
	}
}
