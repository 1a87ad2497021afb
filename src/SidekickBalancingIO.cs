/*
 * Lazily loads a named sidekick balancing file from the synced balancing directory and rereads it
 * whenever that directory changes. Data parses on first access; the constructor subscribes to the
 * change event and the finalizer unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class SidekickBalancingIO
{
	public class SidekickData
	{
		public int BaseDamage;
		public int BaseScore;
		public int VisualLevelInterval;
		public float DamageLevelMultiplicator;
		public float ScoreLevelMultiplicator;
	}
	
	public class BalanceData
	{
		public int BaseDamage;
		public int DamagePerAdditionalSidekick;
		
		public Dictionary<string, SidekickData> Sidekicks = new Dictionary<string, SidekickData>();
	}
	
	
	public const string ClientDataDirectory = "balancing";
	
	private string m_strDataName;
	private BalanceData m_data;
	
	
	public SidekickBalancingIO(string dataName)
	{
		m_strDataName = dataName;
		ClientDataSyncHandler.Instance.OnDirectoryContentChanged += CheckForDataReload;
	}
	
	
	public BalanceData Data
	{
		get
		{
			if (m_data == null)
			{
				m_data = ReadBalancingData();
			}
			
			return m_data;
		}
	}


	~SidekickBalancingIO()
	{
		ClientDataSyncHandler.Instance.OnDirectoryContentChanged -= CheckForDataReload;
	}
	

	private BalanceData ReadBalancingData()
	{
		string content = ClientDataSyncHandler.Instance.GetDirectory(ClientDataDirectory, true).GetFile(m_strDataName, true);
		
		// An absent or empty file yields zero bases and an empty Sidekicks map; strict member
		// handling makes unknown keys throw.
		if (content == null || content.Length == 0)
		{
			return new BalanceData();
		}
		
		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.MissingMemberHandling = MissingMemberHandling.Error;
		
		return JsonConvert.DeserializeObject<BalanceData>(content, settings);
	}


	private void CheckForDataReload(string obj)
	{
		// Matches on the directory name only, so any change there reloads this file.
		if (obj.Equals(ClientDataDirectory))
		{
			m_data = ReadBalancingData();
		}
	}
}
