using System.Collections.Generic;
using com.adjust.sdk;
using Newtonsoft.Json;

/// <summary>
/// Reads the tracking services' settings (the Adjust app token, environment, log level and the
/// mapping of the game's event ids to Adjust event tokens, and the MixPanel token) from the synced
/// client data.
/// </summary>
public class ServicesIO
{
	public const string ClientDataDirectory = "services";

	public class ServicesData
	{
		public class AdjustData
		{
			public string Token = string.Empty;
			public AdjustEnvironment Environment = AdjustEnvironment.Sandbox;
			public AdjustLogLevel LogLevel = AdjustLogLevel.Info;
			public Dictionary<string, string> Mapping = new Dictionary<string, string>();
		}

		public class MixPanelData
		{
			public string Token = string.Empty;
		}

		public AdjustData Adjust = new AdjustData();
		public MixPanelData MixPanel = new MixPanelData();
	}

	public ServicesData Data
	{
		get;
		private set;
	}

	/// <summary>
	/// Gives the defaults when the file is empty; fails on any JSON key with no matching member.
	/// </summary>
	public ServicesIO()
	{
		string content = ClientDataSyncHandler.Instance.GetDirectory(ClientDataDirectory, true).GetFile("ServicesData", true);

		if (content == null || content.Length == 0)
		{
			Data = new ServicesData();
			return;
		}

		JsonSerializerSettings settings = new JsonSerializerSettings();
		settings.MissingMemberHandling = MissingMemberHandling.Error;

		Data = JsonConvert.DeserializeObject<ServicesData>(content, settings);
	}

	/// <summary>
	/// The Adjust event token for a game event id, or null when the event is not sent to Adjust.
	/// </summary>
	public string GetAdjustMapping(string id)
	{
		string token;
		return Data.Adjust.Mapping.TryGetValue(id, out token) ? token : null;
	}
}
