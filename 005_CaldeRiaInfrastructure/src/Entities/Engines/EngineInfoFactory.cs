/*
 * Exposes one shared EngineInfoManager through the Singleton base and forwards default engine
 * lookups to it.
 */
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Entities.Engines
{
	public class EngineInfoFactory : Singleton<EngineInfoFactory>
	{
		#region Properties

		/// <summary>
		/// Loaded definitions live in this manager, so they must be loaded here for the factory's
		/// lookups to find them.
		/// </summary>
		private readonly EngineInfoManager engineInfoManager = new EngineInfoManager();

		public EngineInfoManager EngineInfoManager => engineInfoManager;

		#endregion Properties

		#region Constructors

		#endregion Constructors

		#region Methods

		public EngineInfo GetDefaultEngineInfo(string engineType)
		{
			return this.EngineInfoManager.GetDefaultEngineInfo(engineType);
		}

		public EngineInfo GetDefaultEngineInfoForPlatform(string engineType, bool isWindows)
		{
			return this.EngineInfoManager.GetDefaultEngineInfoForPlatform(engineType, isWindows);
		}


		#endregion Methods
	}
}
