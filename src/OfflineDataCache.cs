/*
 * Persistent singleton queue of network requests, stored as a list under one key of a local data
 * object and exposed as sync data. AddRequest stamps a request, optionally drops older requests
 * with the same action, appends it and saves. Synced then removes the ids the server reports, or
 * the whole queue. Each change is saved and followed by a refresh of the change tracker.
 */
using System;
using System.Collections.Generic;
using Priberen.MobileFramework;
using UnityEngine;

public class OfflineDataCache : Syncable
{
	private static OfflineDataCache instance = null;
	public static OfflineDataCache Instance
    {
        get
        { 
            return(instance); 
        }
    }

	/// <summary>
	/// Creates the singleton only if none exists; constructing a second instance directly throws
	/// instead.
	/// </summary>
	public static void Assert()
	{
		if(instance == null)
		{
			instance = new OfflineDataCache();
		}
	}

	const string			RequestsKey = "requests";

	private LocalDataObject				offlineData;
	private OfflineDataObjectChanges	offlineDataObjectChanges;

	public OfflineDataCache()
	{
		if(instance != null)
		{
			throw new Exception("OfflineDataCache can not be instantiated twice!");
		}
		instance = this;
		offlineData = new LocalDataObject(SyncName);
		offlineDataObjectChanges = new OfflineDataObjectChanges(this);
	}
	
	public List<CacheDataObject> GetRequests()
	{
		if(!offlineData.HasValue(RequestsKey))
		{
			return new List<CacheDataObject>();
		}
		
		var dList = offlineData.GetListValue(RequestsKey);
		List<CacheDataObject> ret = new List<CacheDataObject>();
		// Elements that are not CacheDataObject become null entries, because of the as cast.
		foreach(DataObject dataObj in dList.elements)
		{
			ret.Add(dataObj as CacheDataObject);
		}
		return ret;
	}

	public void AddRequest(string requestAction, PMFNetRequestData requestData, bool uniqueAction = false, int timestamp = 0, string requestId = null)
	{	
		// A timestamp of zero or less means now. The timestamp also forms the default id, e.g.
		// action finishGame at 500 gets id finishGame_500.
		if(timestamp <= 0)
		{
			timestamp = PMFHelpers.SystemTimeStamp;
		}

		if(string.IsNullOrEmpty(requestId))
		{
			// generate a unique string to identify the request
			requestId = requestAction + "_" + timestamp;
		}

		CacheDataObject dataObj = new CacheDataObject(requestId, requestAction, requestData, timestamp);

		// With uniqueAction, every queued request of the same action is removed first, so only the
		// newest stays. i-- keeps the index on the element that shifted into the removed slot.
		if(uniqueAction)
		{
			var dList = offlineData.GetListValue(RequestsKey);
			if(dList != null)
			{
				for(int i=0; i<dList.elements.Count; i++)
				{
					var obj = dList.elements[i] as CacheDataObject;
					if(obj.action == requestAction)
					{
						dList.elements.RemoveAt(i);
						i--;
					}
				}
			}
		}

		offlineData.AddListValue(RequestsKey, dataObj);
		offlineData.Save();

		offlineDataObjectChanges.Refresh();
	}
	
	// Syncable implementation
	public string SyncName
	{
		get { return("offline_data"); }
	}
	
	public DataObject SyncData
	{
		get
		{
			var retVal = new DataObjectList();
			// When the list is absent or empty, a new empty list is returned rather than the
			// stored one.
			if(offlineData.GetListLength(RequestsKey) > 0)
			{
				retVal = offlineData.GetListValue(RequestsKey);
			}
			return(retVal);
		}
	}

	public bool NeedsSyncing
	{
		get { return offlineData.GetListLength(RequestsKey) > 0; }
	}

	public void Synced(SyncObjectResponse response)
	{
		// A response of any other type, or null, clears the whole queue.
		var dataSynced = response as OfflineDataCacheSyncedObject;
		if(dataSynced != null)
		{
			Clear(dataSynced.requestIds);
		}
		else
		{
			Clear();
		}
	}

	public void Clear(List<string> requestIds = null)
	{
		if(requestIds != null)
		{
			// iterate the requests and delete every request from cache which has been processed by the server
			var dList = offlineData.GetListValue(RequestsKey);
			var newList = new DataObjectList();
			foreach(var obj in dList.elements)
			{
				var dataObj = obj as CacheDataObject;
				// Entries without an id are dropped along with the ids the server listed.
				if(string.IsNullOrEmpty(dataObj.requestID) || requestIds.Contains(dataObj.requestID))
				{
					continue;
				}
				
				newList.elements.Add(dataObj);
			}
			offlineData.SetValue(RequestsKey, newList);
		}
		else
		{
			offlineData.ClearList(RequestsKey);
		}

		offlineData.Save();
		offlineDataObjectChanges.Refresh();
	}
}
