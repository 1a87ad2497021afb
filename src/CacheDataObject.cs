/*
 * Serializable record of one queued network request: id, action name, payload and creation time,
 * plus the user id read from the active user when it is built. ToString renders it as a
 * lime-colored multi-line debug string.
 */
using UnityEngine;
using Priberen.MobileFramework;
using System;

[Serializable]
public class CacheDataObject : DataObject
{
	public string							requestID;
	public string							userID;
	public string							action;
	public PMFNetRequestData				requestData;
	public int								timestamp;

	public CacheDataObject(string requestID, string requestAction, PMFNetRequestData requestData, int timestamp)
	{
		this.requestID = requestID;
		this.userID = PMF.Instance.ActiveUser.UserId;
		this.action = requestAction;
		this.requestData = requestData;
		this.timestamp = timestamp;
	}
	
	public override string ToString ()
	{
		string ret = "<color=lime>{\n" +
				"requestID: " + requestID + ",\n" +
				"userID: " + userID + ",\n" +
				"action: " + action + ",\n" +
				"requestData: " + (requestData != null ? requestData.Serialize() : "null") + ",\n" +
				"timestamp: " + timestamp + "\n" + 
				"}</color>";
		return ret;
	}
}
