/*
 * Declares an encoding-form enum, an extra hashing algorithm id, a segment-visiting interface, the
 * finishing contracts for AEAD encryptors and decryptors, and a quota interface.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Rebex.IO;
using Rebex.Security.Cryptography;

namespace Rebex.Internal {
	internal enum EncodingForm {
		Binary = 0,
		Text = 1
	}

	internal static class HashingAlgorithmIds {
		/// <summary>
		/// Created by casting 9 rather than by naming a HashingAlgorithmId member.
		/// </summary>
		public const HashingAlgorithmId Unlisted = (HashingAlgorithmId)9;
	}

	internal interface ISegmentSource<T> {
		void ForEachSegment(Action<ArraySegment<T>> action);
	}
	internal interface IAeadDecryptor : IAeadTransform, IDisposable {
		void Finish(byte[] tag, int offset, int length);
	}
	internal interface IAeadEncryptor : IAeadTransform, IDisposable {

		int Finish(byte[] tag, int offset);
	}
	internal interface IQuota {

		bool IsLimited { get; }
		int Acquire(int count);
		void Reset();
	}
}
