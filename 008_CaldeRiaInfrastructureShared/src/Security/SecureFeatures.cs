/*
 * Per-group feature flags read by HasAccessToFeature. PoolInfo and FinancialDetails start as true
 * and every other flag starts as false.
 */
using System;

namespace CaldeRia.Infrastructure.Shared.Security
{
	[Serializable]
	public class SecureFeatures
	{
		public bool PoolInfo { get; set; } = true;

		/// <summary>
		/// Populate makes Json.NET set FinancialDetails to the DefaultValue true when the property
		/// is missing from the JSON being deserialized.
		/// </summary>
		[Newtonsoft.Json.JsonProperty(DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Populate)]
		[System.ComponentModel.DefaultValue(true)]
		public bool FinancialDetails { get; set; } = true;

		public bool ChangePassword { get; set; }

		public bool PoolConfig { get; set; }

		public bool PoolUserDefined { get; set; }

		public bool BalanceDetails { get; set; }

		public bool OrganizeMiners { get; set; }

		public bool ManageMinerGroups { get; set; }

		public bool MinerConfig { get; set; }

		public bool TelegramNotifications { get; set; }

		public bool AddNewMiner { get; set; }

		public bool UIConfig { get; set; }

		public bool ManageBackup { get; set; }
	}
}
