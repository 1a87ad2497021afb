using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;

namespace Priberen.MobileFramework
{
	/// <summary>
	/// What a sync sends: the client's time and each Syncable's data under its SyncName.
	/// </summary>
	public class SyncRequestData : PMFNetRequestData
	{
		public int ClientTime;

		[JsonExtensionData]
		internal Dictionary<string, object> Objects = new Dictionary<string, object>();
	}

	/// <summary>
	/// Sends the added Syncables in one request and hands each its part of the answer, a field of
	/// T named like its SyncName.
	/// </summary>
	public class SyncServer<T> where T : PMFNetResponseData
	{
		public const string SyncRequest = "sync";

		static bool m_locked;

		public event Action<T> SyncCompleted;
		public event Action<int> SyncFailed;

		readonly string m_action;
		readonly List<Entry> m_entries = new List<Entry>();

		/// <summary>
		/// A null action sends the "sync" action.
		/// </summary>
		public SyncServer(string action)
		{
			m_action = action ?? SyncRequest;
		}

		/// <summary>
		/// False while locked: no new sync should start then.
		/// </summary>
		public static bool IsAvailable
		{
			get { return !m_locked; }
		}

		public static void Lock()
		{
			m_locked = true;
		}

		public static void Unlock()
		{
			m_locked = false;
		}

		public void Add(Syncable syncable)
		{
			Add(syncable, false, null);
		}

		/// <summary>
		/// forceSync sends the Syncable even when it does not need syncing; onSynced runs after it
		/// got its answer.
		/// </summary>
		public void Add(Syncable syncable, bool forceSync, Action onSynced)
		{
			m_entries.Add(new Entry { Syncable = syncable, Force = forceSync, OnSynced = onSynced });
		}

		public void Sync()
		{
			SyncRequestData data = new SyncRequestData();
			data.ClientTime = PMFHelpers.SystemTimeStamp;
			List<Entry> sent = new List<Entry>();
			foreach (Entry entry in m_entries)
			{
				if (entry.Force || entry.Syncable.NeedsSyncing)
				{
					data.Objects[entry.Syncable.SyncName] = entry.Syncable.SyncData;
					sent.Add(entry);
				}
			}
			PreSendProcess(data);

			new PMFNetRequest<SyncRequestData, T>(m_action, response =>
			{
				if (!response.Success)
				{
					if (SyncFailed != null)
					{
						SyncFailed(response.Error);
					}
					return;
				}
				foreach (Entry entry in sent)
				{
					SyncObjectResponse part = Part(response.Data, entry.Syncable.SyncName);
					PreProcessResponse(response.Session, part);
					entry.Syncable.Synced(part);
					if (entry.OnSynced != null)
					{
						entry.OnSynced();
					}
				}
				if (SyncCompleted != null)
				{
					SyncCompleted(response.Data);
				}
			}, data).Send();
		}

		protected virtual void PreSendProcess(SyncRequestData data)
		{
		}

		protected virtual void PreProcessResponse(string session, SyncObjectResponse responseObject)
		{
		}

		static SyncObjectResponse Part(T data, string name)
		{
			if (data == null)
			{
				return null;
			}
			FieldInfo field = typeof(T).GetField(name);
			if (field != null)
			{
				return field.GetValue(data) as SyncObjectResponse;
			}
			PropertyInfo property = typeof(T).GetProperty(name);
			return property != null ? property.GetValue(data, null) as SyncObjectResponse : null;
		}

		class Entry
		{
			public Syncable Syncable;
			public bool Force;
			public Action OnSynced;
		}
	}
}
