/*
 * Drives an NTLM exchange by reflection, and the message field records which step was last
 * produced. The first call builds a negotiate message. A reply to a Type 1 message turns the
 * challenge into a response that carries the credentials. Each call returns the current message's
 * GetBytes result.
 */
using System;

using System.Reflection;
using System.Reflection.Emit;

namespace bbttu
{
	class ReflectionNtlmAuthenticator : aphnl
	{
		private object message;

		public ReflectionNtlmAuthenticator(
            string userName,
            string userDomain,
            string password,
            Type flagsType,
            Type type1MessageType,
            Type type2MessageType,
            Type type3MessageType)
			: base(userName, userDomain, password, flagsType, type1MessageType,
				type2MessageType, type3MessageType) {

		}

		protected override byte[] chvzf(byte[] challengeMessage, out bool isAuthenticated) {

			

            if (message == null) {
				
				// 1st step is to return an ntlm negotiate message

				message = rsvww(szjzy, new object[] { });
				udqsh(message, "Domain", rqabu);

				// enable NTLMv2 session security

				int flags = (int)bziej(message, "Flags");
				// The flag value is read by reflection from the raywz enum type and ORed in.
				// Enum.ToObject converts the int back, because the Flags property takes the enum
				// type.
				FieldInfo f = raywz.GetField("NegotiateNtlm2Key");
				flags |= (int)f.GetValue(raywz);
                object convertedFlags = Enum.ToObject(raywz, flags);
                udqsh(message, "Flags", convertedFlags);
				
				isAuthenticated = false;
			}

			else if ((int)bziej(message, "Type") == 1) {

				// 2nd step is to perform challenge/response (we received challenge
				// from connection/server)

				if (challengeMessage == null)
					throw new InvalidOperationException("Missing challenge.");

				message = rsvww(qkbgp, new object[]{challengeMessage});
				message = rsvww(wsdur, new object[] { message });
				udqsh(message, "Username", txxid);
				udqsh(message, "Password", pawvv);
				udqsh(message, "Domain", rqabu);

				isAuthenticated = true;

			}
			else if (challengeMessage == null || challengeMessage.Length == 0) {

				// An empty challenge that arrives after the response starts the exchange over with
				// a new negotiate message.
				message = rsvww(szjzy, new object[] { });
				udqsh(message, "Domain", rqabu);
				
				isAuthenticated = false;

			}
			else {

				// Any later non-empty challenge leaves message unchanged, so the same bytes are
				// returned again.
				isAuthenticated = true;

			}

			byte[] buffer = (byte[])message.GetType().GetMethod("GetBytes").Invoke(message, null);
			return buffer;
		}
	}

}
