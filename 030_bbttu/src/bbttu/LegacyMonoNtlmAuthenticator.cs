/*
 * Drives an NTLM handshake by building Mono.Security message objects through reflection, for Type3
 * message types that can't be built from a Type2 message. The stored message is the only state,
 * and each ProcessChallenge call picks its step from it. Calls must therefore follow handshake
 * order: first with no challenge, then with the server's challenge.
 */
using System;
using System.Reflection;
namespace bbttu {
	internal class LegacyMonoNtlmAuthenticator : MonoNtlmAuthenticator {
		/// <summary>
		/// Last message built: null before the first call, then a Type1 instance and later a Type3
		/// instance.
		/// </summary>
		private object message;
		public LegacyMonoNtlmAuthenticator(
			string userName,
			string userDomain,
			string password,
			Type flagsType,
			Type type1MessageType,
			Type type2MessageType,
			Type type3MessageType)
			:
			base(
				userName,
				userDomain,
				password,
				flagsType,
				type1MessageType,
				type2MessageType,
				type3MessageType
			) {
		}
		protected override byte[] ProcessChallenge(byte[] challenge, out bool isComplete) {
			if (message == null) {
				message = CreateInstance(
					Type1MessageType);
				SetProperty(
					message,
					"Domain",
					UserDomain);
				SetProperty(
					message,
					"Host",
					Environment.MachineName);
				// 0xB203 with bit 13 cleared gives 0x9203. Bit 12 stays set only for a non-empty
				// domain, so an empty domain yields 0x8203.
				int flags = (0xB203 & ~(1 << 13));
				if ((UserDomain != null)
						&& (UserDomain != "")) {
					flags |= (1 << 12);
				} else {
					flags &= ~(1 << 12);
				}
				object flagsValue = Enum.ToObject(FlagsType, flags);
				SetProperty(
					message,
					"Flags",
					flagsValue);
				isComplete = false;
			} else if ((int)GetProperty(message, "Type") == 1) {
				if (challenge == null) {
					throw (new InvalidOperationException(
"Missing challenge."));
				}
				// Parse and interpret the challenge
				object challengeMessage = CreateInstance(
					Type2MessageType,
					challenge);
				byte[] nonce = (byte[])GetProperty(challengeMessage, "Nonce");
				message = CreateInstance(
					Type3MessageType);
				// Bits 15 and 9 are always sent. Bit 0 is echoed if the server set it, otherwise
				// bit 1 is sent instead, and bit 19 is echoed only when the server set it.
				int responseFlags = (1 << 15) | (1 << 9);
				int serverFlags = (int)GetProperty(challengeMessage, "Flags");
				if ((serverFlags & (1 << 0)) != 0) {
					responseFlags |= (1 << 0);
				} else {
					responseFlags |= (1 << 1);
				}
				if ((serverFlags & (1 << 19)) != 0) {
					responseFlags |= (1 << 19);
				}
				object responseFlagsValue = Enum.ToObject(FlagsType, responseFlags);
				SetProperty(message, "Flags", responseFlagsValue);
				SetProperty(message, "Challenge", nonce);
				SetProperty(message, "Username", UserName);
				SetProperty(message, "Password", Password);
				SetProperty(message, "Domain", UserDomain);
				isComplete = true;
			} else {
				// Reached once the Type3 exists. An empty challenge restarts with a fresh Type1
				// (empty host, base 0xB207); any other challenge ends the exchange and returns the
				// same Type3 bytes again.
				if ((challenge == null)
						|| (challenge.Length == 0)) {
					message = CreateInstance(
						Type1MessageType);
					SetProperty(message, "Domain", UserDomain);
					SetProperty(message, "Host", "");
					int negotiateFlags = (0xB207 & ~(1 << 13));
					if ((UserDomain != null)
							&& (UserDomain != "")) {
						negotiateFlags |= (1 << 12);
					} else {
						negotiateFlags &= ~(1 << 12);
					}
					object negotiateFlagsValue = Enum.ToObject(FlagsType, negotiateFlags);
					SetProperty(message, "Flags", negotiateFlagsValue);
					isComplete = false;
				} else {
					isComplete = true;
				}
			}
			// Whichever message is current is serialised through its public GetBytes method.
			return (byte[])message.GetType()
				.GetMethod("GetBytes")
				.Invoke(message, null);
		}
	}
}
