/*
 * Maps an asymmetric key family and size to the CNG key BLOB type ids used for export and import,
 * plus an optional key converter. The public static builders pass fixed id pairs to GetOrCreate or
 * GetOrCreateWithImportIds. Both of these share one process-wide cache, keyed by a string that
 * BuildKey produces. gfydh sends a key name through a registry of RSA, DSA and DH factories, each
 * of which first parses the size with CngKeySize.afylh and returns null if that fails. Setters are
 * private and are used only during construction, so cached instances can be shared between
 * callers.
 */
using System;
using System.Collections.Concurrent;
using System.Text;

namespace bbttu
{
	/// <summary>
	/// Describes the CNG key BLOB identifiers and the key converter for an asymmetric key of a given size.
	/// </summary>
	/// <exclude/>
	internal class CngKeyBlobInfo
	{
		/// <summary>
		/// Shared by every builder; the shown code adds entries but never removes them.
		/// </summary>
		private static readonly ConcurrentDictionary<string, CngKeyBlobInfo> cache = new ConcurrentDictionary<string, CngKeyBlobInfo>();

		/// <summary>
		/// Built once in the static constructor from three selectors, each returning its RSA, DSA
		/// or DH factory for a matching name and null otherwise.
		/// </summary>
		private static irbty<CngKeyBlobInfo> factories;

		/// <summary>
		/// Stays null unless GetOrCreateWithImportIds sets it, so xfjep falls back to the export
		/// private id for every other instance.
		/// </summary>
		private string importPrivateBlobId;

		private string importPublicBlobId;

		static CngKeyBlobInfo()
		{
			factories = dujqb.nvbeg<CngKeyBlobInfo>(new Func<string, Func<string, CngKeyBlobInfo>>[]
			{
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsRsa(name) ? new Func<string, CngKeyBlobInfo>(CreateRsaFromName) : null,
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsDsa(name) ? new Func<string, CngKeyBlobInfo>(CreateDsaFromName) : null,
				name => BclCrypto.BclCryptoAlgorithmTypeHelper.IsDh(name) ? new Func<string, CngKeyBlobInfo>(CreateDhFromName) : null
			});
		}

		private CngKeyBlobInfo(CngKeySize keySize, string bCryptPrivateBlobId, string bCryptPublicBlobId, tmnfg keyConverter)
		{
			// Only the size is required; null blob ids are stored as empty strings.
			if (keySize == null)
			{
				throw new ArgumentNullException("keySize");
			}
			ameds = keySize;
			llnnw = bCryptPublicBlobId ?? string.Empty;
			xncie = bCryptPrivateBlobId ?? string.Empty;
			urzjz = keyConverter;
		}
		
		public CngKeySize ameds
		{
			get;
			private set;
		}
		
		public string llnnw
		{
			get;
			private set;
		}
		
		public string xncie
		{
			get;
			private set;
		}
		
		public string xfjep
		{
			// Only zmmwf, through GetOrCreateWithImportIds, sets a separate import id, so only RSA
			// instances report one that differs from xncie.
			get { return importPrivateBlobId ?? xncie; }
			private set { importPrivateBlobId = value; }
		}
		
		public string bdblq
		{
			get { return importPublicBlobId ?? llnnw; }
			private set { importPublicBlobId = value; }
		}

		public tmnfg urzjz
		{
			get;
			private set;
		}
		
		/// <summary>
		/// False for instances built through wltny, which passes no converter.
		/// </summary>
		public bool yqiee => urzjz != null;

		public override string ToString()
		{
			return lvfcm.rrtbw("KeySize: {0}, ExportBCryptPublicKeyBlobId: {1}, ExportBCryptPrivateKeyBlobId: {2}, ImportBCryptPrivateKeyBlobId: {3}, ImportBCryptPublicKeyBlobId: {4}", new object[] { ameds, llnnw, xncie, xfjep, bdblq });
		}
		
		public static CngKeyBlobInfo xqldy(SecretAgreementAlgorithmInfo curve, CngKeySize keySize)
		{
			// The curve's pldrm value becomes the cache-key suffix, so the same size with
			// different curves gets separate entries.
			return GetOrCreate("ECCPRIVATEBLOB", "ECCPUBLICBLOB", keySize, new koarw(curve, keySize), curve.pldrm);
		}
		
		public static CngKeyBlobInfo zidei(SecretAgreementAlgorithmInfo curve, CngKeySize keySize)
		{
			// Uses the same ids and converter as CreateDh, but the curve suffix keeps these
			// entries apart from the suffix-less ones that CreateDh caches.
			return GetOrCreate("DHPRIVATEBLOB", "DHPUBLICBLOB", keySize, srnem.ibhtq, curve.pldrm);
		}
		
		public static CngKeyBlobInfo zmmwf(CngKeySize keySize)
		{
			// RSA exports private keys as RSAFULLPRIVATEBLOB but imports them as RSAPRIVATEBLOB;
			// the public id is the same in both directions.
			return GetOrCreateWithImportIds(
				"RSAFULLPRIVATEBLOB",
				"RSAPUBLICBLOB",
				"RSAPRIVATEBLOB",
				"RSAPUBLICBLOB",
				keySize,
				srnem.cndln
			);
		}

		public static CngKeyBlobInfo wwdgf(CngKeySize keySize)
		{
			// Sizes up to 1024 bits get srnem.ltbky and larger ones get srnem.tffnn, so 2048 takes
			// tffnn. Sizes coming from CreateDsaFromName are capped at 1024 by CngKeySize, so that
			// path always takes the first branch.
			return GetOrCreate(
				"DSAPRIVATEBLOB",
				"DSAPUBLICBLOB",
				keySize,
				keySize <= CngKeySize.uddwi ? srnem.ltbky : (tmnfg)srnem.tffnn
			);
		}
		
		public static CngKeyBlobInfo wltny(CngKeySize keySize, string privateBlobId, string publicBlobId)
		{
			return umeox(keySize, privateBlobId, publicBlobId, null);
		}
		
		public static CngKeyBlobInfo umeox(CngKeySize keySize, string privateBlobId, string publicBlobId, tmnfg keyConverter)
		{
			return GetOrCreate(privateBlobId, publicBlobId, keySize, keyConverter);
		}
		
		public static CngKeyBlobInfo gfydh(string name)
		{
			// The name goes to the registry and then, unchanged, to the factory it yields.
			return factories.zzjhs(name)(name);
		}

		private static CngKeyBlobInfo CreateRsaFromName(string name)
		{
			// afylh gives null for a size that does not parse or is out of range; the pattern then
			// fails, and the method returns null instead of throwing.
			if (CngKeySize.afylh(name) is CngKeySize keySize)
			{
				return zmmwf(keySize);
			}
			return null;
		}

		private static CngKeyBlobInfo CreateDhFromName(string name)
		{
			if (CngKeySize.afylh(name) is CngKeySize keySize)
			{
				return CreateDh(keySize);
			}
			return null;
		}

		private static CngKeyBlobInfo CreateDh(CngKeySize keySize)
		{
			return GetOrCreate("DHPRIVATEBLOB", "DHPUBLICBLOB", keySize, srnem.ibhtq);
		}
		
		private static CngKeyBlobInfo CreateDsaFromName(string name)
		{
			if (CngKeySize.afylh(name) is CngKeySize keySize)
			{
				return wwdgf(keySize);
			}
			return null;
		}
		
		/// <summary>
		/// The converter is not part of the cache key; a later call with the same ids and size but
		/// a different converter gets a new, uncached instance with its own converter.
		/// </summary>
		private static CngKeyBlobInfo GetOrCreate(string privateBlobId, string publicBlobId, CngKeySize keySize, tmnfg keyConverter, string suffix = null)
		{
			string c = BuildKey(
				privateBlobId,
				publicBlobId,
				keySize.euomz,
				suffix
			);
			// Two threads may both build an instance here; GetOrAdd keeps only the first one
			// stored, so callers with the same converter share a single instance.
			if (cache.TryGetValue(c, out CngKeyBlobInfo value) == false)
			{
				value = new CngKeyBlobInfo(keySize, privateBlobId, publicBlobId, keyConverter);
				value = cache.GetOrAdd(c, value);
			}
			// Static object.Equals counts two null converters as a match, so once a null-converter
			// instance is cached, repeated wltny calls for the same ids and size return it.
			if (!Equals(value.urzjz, keyConverter))
			{
				value = new CngKeyBlobInfo(keySize, privateBlobId, publicBlobId, keyConverter);
			}
			return value;
		}
		
		private static CngKeyBlobInfo GetOrCreateWithImportIds(string exportPrivateBlobId, string exportPublicBlobId, string importPrivateBlobId, string importPublicBlobId, CngKeySize keySize, tmnfg keyConverter)
		{
			// Puts both import ids, public before private, into the key alongside the export ids
			// and the bit size.
			string text = BuildKey(
				exportPrivateBlobId,
				exportPublicBlobId,
				importPublicBlobId,
				importPrivateBlobId,
				keySize.euomz
			);
			// Unlike GetOrCreate, this never compares converters, so a cached instance is returned
			// whatever converter the caller passes.
			if (cache.TryGetValue(text, out CngKeyBlobInfo value) == false)
			{
				value = new CngKeyBlobInfo(keySize, exportPrivateBlobId, exportPublicBlobId, keyConverter)
				{
					xfjep = importPrivateBlobId,
					bdblq = importPublicBlobId
				};
				value = cache.GetOrAdd(text, value);
			}
			return value;
		}
		
		/// <summary>
		/// Each part is followed by a separator and a null part adds only the separator, so a null
		/// part and an empty part produce the same key text.
		/// </summary>
		private static string BuildKey(params object[] parts)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < parts.Length; i++)
			{
				object obj = parts[i];
				if (obj != null)
				{
					wgnub.utttu(stringBuilder, obj);
				}
				stringBuilder.Append('\0');
			}
			return stringBuilder.ToString();
		}
	}
}
