using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Priberen.MobileFramework
{
	/// <summary>
	/// Base of the data a request sends; its public fields are the server's keys.
	/// </summary>
	[Serializable]
	public class PMFNetRequestData
	{
		public string Serialize()
		{
			return JsonConvert.SerializeObject(this);
		}
	}

	/// <summary>
	/// Base of the data an answer carries; its public fields are the server's keys.
	/// </summary>
	[Serializable]
	public class PMFNetResponseData
	{
	}

	public class PMFNoResponseData : PMFNetResponseData
	{
	}

	[Serializable]
	public class PMFRequestTextData : PMFNetRequestData
	{
		public string Text;
	}

	public class PMFRequestAccountAuthentication : PMFNetRequestData
	{
		/// <summary>
		/// "Guest", "Facebook", "HeroZero", ...
		/// </summary>
		public string AccountType;
		public Dictionary<string, string> AuthenticationInfo = new Dictionary<string, string>();
		public string device_type;
		public string device_id;
	}

	[Serializable]
	public class PMFResponseLoginData : PMFNetResponseData
	{
		public long UserId;
	}

	[Serializable]
	public class PMFResponseShadowAccountData : PMFNetResponseData
	{
		public string AccountType;
		public string AccountId;
		public long UserId;
		public Dictionary<string, string> Properties = new Dictionary<string, string>();

		public string GetProperty(string key, string defaultValue)
		{
			string value;
			return Properties != null && Properties.TryGetValue(key, out value) ? value : defaultValue;
		}
	}

	[Serializable]
	public class PMFResponseShadowAccountArrayData : PMFNetResponseData
	{
		public PMFResponseShadowAccountData[] AccountList = new PMFResponseShadowAccountData[0];
	}

	[Serializable]
	public class PMFResponseTextData : PMFNetResponseData
	{
		public string Text;
	}

	/// <summary>
	/// The server's clock, in Unix seconds.
	/// </summary>
	[Serializable]
	public class PMFResponseTimeData : PMFNetResponseData
	{
		public long ServerTime;
	}

	/// <summary>
	/// A span of server time, in Unix seconds.
	/// </summary>
	[Serializable]
	public class PMFResponseTimeRange : PMFNetResponseData
	{
		public long StartTime;
		public long EndTime;
	}

	/// <summary>
	/// The advertising set-up, per ad type name ("Interstitial", "Video", "Offerwall").
	/// </summary>
	[Serializable]
	public class PMFNetResponseAdvertisement : PMFNetResponseData
	{
		public Dictionary<string, PMFAdvertisementSettings> Settings = new Dictionary<string, PMFAdvertisementSettings>();
	}

	/// <summary>
	/// One ad type: its providers in order of preference and its numeric settings (e.g.
	/// "cooldown_in_minutes", "frequency").
	/// </summary>
	[Serializable]
	public class PMFAdvertisementSettings
	{
		public string[] ProviderPriority = new string[0];
		public Dictionary<string, int> Values = new Dictionary<string, int>();
	}
}
