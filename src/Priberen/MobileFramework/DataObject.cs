using System;
using System.Collections.Generic;

namespace Priberen.MobileFramework
{
	/// <summary>
	/// Base of the values a LocalDataObject keeps and a SyncServer sends.
	/// </summary>
	[Serializable]
	public class DataObject
	{
	}

	[Serializable]
	public class DataObjectList : DataObject
	{
		public List<DataObject> elements = new List<DataObject>();
	}

	/// <summary>
	/// Data that a SyncServer sends under SyncName and hands the server's answer back to.
	/// </summary>
	public interface Syncable
	{
		string SyncName { get; }

		DataObject SyncData { get; }

		bool NeedsSyncing { get; }

		void Synced(SyncObjectResponse response);
	}

	/// <summary>
	/// What the server answers for one Syncable.
	/// </summary>
	public interface SyncObjectResponse
	{
	}
}
