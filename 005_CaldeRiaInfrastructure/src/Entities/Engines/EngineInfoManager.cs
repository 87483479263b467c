/*
 * Keeps engine definitions keyed by engine type in a concurrent dictionary and answers lookups for
 * the current platform or a given one. LoadEngineInfo has to run first. Until it does, default
 * lookups return fallback EngineInfo objects carrying only the type as their name, while
 * settings-based lookups return null and IsSupported returns false.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

using CaldeRia.Infrastructure.Contracts.Settings;

using CaldeRia.Infrastructure.Components;

namespace CaldeRia.Infrastructure.Entities.Engines
{
	public class EngineInfoManager
	{
		#region Properties

		/// <summary>
		/// Keys use the default string comparer, so engine type lookups are case sensitive.
		/// </summary>
		private readonly ConcurrentDictionary<string, EngineInfoDefinition> engines = new ConcurrentDictionary<string, EngineInfoDefinition>();

		#endregion Properties

		#region Constructors

		#endregion Constructors

		#region Methods

		public EngineInfo GetDefaultEngineInfo(string engineType)
		{
			return GetDefaultEngineInfoForPlatform(engineType, PlatformHelper.IsWindows());
		}

		public EngineInfo GetDefaultEngineInfoForPlatform(string engineType, bool isWindows)
		{
			// Default lookups never return null: a null or unknown type yields a fallback
			// EngineInfo named after the type, with an empty name when the type is null.
			if (engineType == null)
				return CreateFallbackInfo(String.Empty);

			if (!engines.TryGetValue(engineType, out EngineInfoDefinition definition))
				return CreateFallbackInfo(engineType);

			return definition.GetHighestVersion(isWindows);
		}

		public EngineInfo GetEngineInfo(EngineAlgorithmSettings engineSettings, string fallbackComputeVersion)
		{
			return GetEngineInfoForPlatform(engineSettings, fallbackComputeVersion, PlatformHelper.IsWindows());
		}

		public EngineInfo GetEngineInfoForPlatform(EngineAlgorithmSettings engineSettings, string fallbackComputeVersion, bool isWindows)
		{
			// Unlike the default lookups, a missing or unknown type returns null here.
			if (string.IsNullOrEmpty(engineSettings?.EngineType))
				return null;

			if (!engines.TryGetValue(engineSettings.EngineType, out EngineInfoDefinition definition))
				return null;

			return definition.GetVersion(engineSettings, fallbackComputeVersion, isWindows);
		}

		public bool LoadEngineInfo(IEnumerable<EngineInfoDefinition> definitions)
		{
			if (definitions == null)
				return false;

			foreach (EngineInfoDefinition definition in definitions)
			{
				if (definition?.EngineType == null)
					continue;

				// A later definition with the same engine type replaces the stored one; entries
				// that are null or have no type are skipped.
				engines.AddOrUpdate(definition.EngineType, definition, (key, existing) =>
				{
					return definition;
				});
			}

			// Reports whether any definitions are stored at all, including those from earlier
			// calls, not whether this call added any.
			return engines.Count > 0;
		}

		public bool IsSupported(EngineAlgorithmSettings engineSettings, string computeVersion, bool isWindows = true)
		{
			if (string.IsNullOrEmpty(engineSettings?.EngineType))
				return false;

			if (!engines.TryGetValue(engineSettings.EngineType, out EngineInfoDefinition definition))
				return false;

			// An engine counts as supported when GetComputeVersion finds a version entry for
			// computeVersion on the chosen platform.
			return definition.GetComputeVersion(engineSettings, computeVersion, isWindows) != null;
		}

		public EngineInfoDefinition GetEngineDefinition(string engineType)
		{
			if (engineType == null)
				return null;

			engines.TryGetValue(engineType, out EngineInfoDefinition definition);

			return definition;
		}

		public EngineInfoPlatform GetEnginePlatform(string engineType, bool isWindows)
		{
			EngineInfoDefinition definition = GetEngineDefinition(engineType);
			if (definition == null)
				return null;

			return isWindows ? definition.Windows : definition.Linux;
		}

		private EngineInfo CreateFallbackInfo(string engineType)
		{
			return new EngineInfo()
			{
				EngineType = engineType,
				Name = engineType,
			};
		}

		#endregion Methods
	}
}
