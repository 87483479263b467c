/*
 * Identifies the features that HasAccessToFeature checks; values it does not handle, such as Web,
 * Options, MinerView and ApplicationReOpen, get false there.
 */
using System;

namespace CaldeRia.Infrastructure.Shared.Security
{
	[Serializable]
	public enum SecureFeatureType
	{
		Application = 0,
		Web = 1,
		Options = 2,
		MinerOperation = 3,
		MinerView = 4,
		PoolOperation = 5,
		PoolInfo = 6,
		PoolUserDefined = 7,

		ChangePassword = 8,
		FinancialDetails = 9,
		ManageMinerGroups = 10,
		OrganizeMiners = 11,
		ApplicationReOpen = 12,
		TelegramNotifications = 13,
		MinerConfig = 14,
		AddNewMiner = 15,
		UIConfig = 16,
		BalanceDetails = 17,
		ManageBackup = 18,

		/// <summary>
		/// These aliases reuse values 9 and 17, so a comparison cannot tell an alias from its
		/// target.
		/// </summary>
		AccountVisibility = FinancialDetails,
		Monitoring_Account = BalanceDetails
	}
}
