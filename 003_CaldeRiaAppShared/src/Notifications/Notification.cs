/*
 * Holds one notification record: its type, source, message, time, recipients and webhook settings.
 * Every constructor runs Init first and, except the parameterless one, Setup last. Init creates an
 * empty miner ID list and defaults NotifyOnce to true. Setup then sets type, source, message and
 * NotifyOnce, and stamps the current UTC time. The miner-taking constructors fill
 * PrepareMinerIdList; the list-based one also gathers per-miner messages. Properties marked
 * XmlIgnore are left out of XML serialization.
 */
using CaldeRia.App.Shared.Rules;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Notifications;
using CaldeRia.Infrastructure.Shared.Mining;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CaldeRia.App.Shared.Notifications
{
	[Serializable]
	public class Notification : ISharedNotification
	{
		public Notification() 
		{
			Init();
		}

		public Notification(NotificationType notificationType, string source, string description, bool notifyOnce) 
		{
			Init();
			AddEachMiner = false;
			Setup(notificationType, source, description, notifyOnce);
		}

		public Notification(NotificationType notificationType, string source, string description, bool notifyOnce, MinerBase miner) 
		{
			Init();
			// A null miner leaves the ID list empty and AddEachMiner at its default of false.
			if (miner != null)
			{
				PrepareMinerIdList.Add(miner.ID);
				AddEachMiner = true;
			}
			Setup(notificationType, source, description, notifyOnce);
		}

		public Notification(NotificationType notificationType, string source, string description, bool notifyOnce, TriggeredMinerList inputList, bool addEachMiner)
		{
			Init();
			// A null or empty list leaves TriggeredMessagesDict null, so readers must check it
			// before use.
			if ((inputList != null) && (inputList.Count > 0))
			{
				TriggeredMessagesDict = new Dictionary<int, string>();
				foreach (TriggeredMiner tm in inputList)
				{
					PrepareMinerIdList.Add(tm.Miner.ID);

					// Messages are joined one per line and keyed by miner ID; Dictionary.Add
					// throws if two entries share an ID. For example, messages "a" and "b" become
					// "a" and "b" on two lines.
					if (tm.HasMessages())
						TriggeredMessagesDict.Add(tm.Miner.ID, string.Join(Environment.NewLine, tm.Messages));
				}
			}
			AddEachMiner = addEachMiner;
			Setup(notificationType, source, description, notifyOnce);
		}

		public int ID { get; set; }
		public int MinerID { get; set; }
		public string Title { get; set; }
		public DateTime TimeUtc { get; set; }
		public string Source { get; set; }
		public string Message { get; set; }
		public bool IsNotified { get; set; }
		public bool IsAcknowledged { get; set; }
		public NotificationType Type { get; set; }
		public string ToAddress { get; set; }
		public string ToTelegram { get; set; }

		[XmlIgnore]
		public string WebhookUrl { get; set;}

		[XmlIgnore]
		public string WebhookBody { get; set; }

		[XmlIgnore]
		public string WebhookHeaders { get; set; }

		[XmlIgnore]
		public string WebhookMethod { get; set; }

		[XmlIgnore]
		public bool WebhookUseAuth { get; set; }

		[XmlIgnore]
		public string WebhookUsername { get; set; }

		[XmlIgnore]
		public string WebhookPassword { get; set; }

		[XmlIgnore]
		public bool NotifyOnce { get; set; }

		[XmlIgnore]
		public bool AddEachMiner { get; set; }

		[XmlIgnore]
		public bool SpecifySource { get; set; }

		/// <summary>
		/// Filled only by the miner-taking constructors and never null after Init runs.
		/// </summary>
		[XmlIgnore]
		public List<int> PrepareMinerIdList { get; set; }

		[XmlIgnore]
		public Dictionary<int, string> TriggeredMessagesDict { get; set; }

		private void Setup(NotificationType notificationType, string source, string description, bool notifyOnce)
		{
			Type = notificationType;
			Source = source;
			Message = description;
			NotifyOnce = notifyOnce;
			// Uses the creation moment, so the time is set again each time a constructor runs
			// Setup.
			TimeUtc = DateTime.UtcNow;
		}

		private void Init()
		{
			NotifyOnce = true;
			PrepareMinerIdList = new List<int>();
		}

		public Notification Clone()
		{
			// The parameterless constructor gives the copy a fresh empty ID list. IsAcknowledged,
			// SpecifySource, PrepareMinerIdList and TriggeredMessagesDict are not copied.
			return new Notification
			{
				ID = ID,
				MinerID = MinerID,
				Title = Title,
				TimeUtc = TimeUtc,
				Source = Source,
				Message = Message,
				IsNotified = IsNotified,
				NotifyOnce = NotifyOnce,
				AddEachMiner = AddEachMiner,
				Type = Type,
				ToAddress = ToAddress,
				ToTelegram = ToTelegram,
				WebhookMethod = WebhookMethod,
				WebhookUrl = WebhookUrl,
				WebhookBody = WebhookBody,
				WebhookHeaders = WebhookHeaders,
				WebhookUseAuth = WebhookUseAuth,
				WebhookUsername = WebhookUsername,
				WebhookPassword = WebhookPassword
			};
		}

		public string GetDateString()
		{
			DateTime dt = TimeUtc;
			dt = dt.ToLocalTime();
			// Uses the machine's local time zone and the current culture's default date format.
			return dt.ToString();
		}
	}
}
