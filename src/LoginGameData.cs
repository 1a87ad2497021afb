using System;
using System.Collections.Generic;
using Priberen.MobileFramework;

public class LoginGameData : PMFRequestAccountAuthentication
{

	public int					ClientTime { get; private set; }
	public long					TimestampUTC;
	public long					OffsetUTC;
	public bool					IsDaylightSavingTime;
	public string				Platform;
	public Dictionary<string, string> DirectoryChecksums = new Dictionary<string, string>();

	private string				CurrentPlatform
	{
		get
		{
			var ret = "android";
			#if UNITY_IOS
				ret="ios";
			#endif
			return ret;
		}
	}
	
	public LoginGameData()
	{
		Platform = CurrentPlatform;
		AddAccountData();
		AddClientFilesData();
		AddTimeSyncData();
	}
	
	private void AddAccountData()
	{
		if(PMF.Instance.CurrentLoginStateAuthenticationData != null)
		{
			PMFRequestAccountAuthentication currAuthData = PMF.Instance.CurrentLoginStateAuthenticationData;
			AccountType = currAuthData.AccountType;
			AuthenticationInfo = currAuthData.AuthenticationInfo;
			device_type = currAuthData.device_type;
			device_id = currAuthData.device_id;
		}
	}

	private void AddClientFilesData()
	{
		var req = ClientDataSyncHandler.Instance.GetRequestClientFilesData();
		DirectoryChecksums = req.DirectoryChecksums;
	}
	
	private void AddTimeSyncData()
	{
		ClientTime = PMFHelpers.SystemTimeStamp - 2; //correct for latency
		TimestampUTC = ClientTime;
		OffsetUTC = (int)DateTimeOffset.Now.Offset.TotalSeconds;
		IsDaylightSavingTime = DateTime.Now.IsDaylightSavingTime();
	}
}
