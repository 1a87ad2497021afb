using System.Collections.Generic;

namespace Priberen.MobileFramework
{
	public class PMFSession
	{
		public PMFSession(string token, bool isNewlyRegistered)
		{
			Token = token;
			IsNewlyRegistered = isNewlyRegistered;
			LoginData = new PMFLoginData();
		}

		public string Token { get; set; }

		/// <summary>
		/// True for the session of an account created in this run.
		/// </summary>
		public bool IsNewlyRegistered { get; private set; }

		public PMFLoginData LoginData { get; private set; }
	}

	/// <summary>
	/// Values that came with the login (e.g. the referrer's "RefId" and "SubId").
	/// </summary>
	public class PMFLoginData
	{
		public Dictionary<string, string> Values = new Dictionary<string, string>();

		public string GetData(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}
	}
}
