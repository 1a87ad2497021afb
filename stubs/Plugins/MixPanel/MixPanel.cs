// Stands in for the MixPanel analytics client: nothing is sent anywhere. Each event and profile
// update is kept in memory, in the order it came, and written to the log.
using System.Collections.Generic;

public static class MixPanel
{
	public class Entry
	{
		public string UserId;
		public string EventId;
		public Dictionary<string, string> Payload;
	}

	public static string Token { get; private set; }

	public static readonly List<Entry> Events = new List<Entry>();
	public static readonly List<Entry> Profiles = new List<Entry>();

	public static void Init(string token)
	{
		Token = token;
		UnityEngine.Debug.Log("MixPanel: init with token " + token);
	}

	public static void TrackEvent(string userId, string eventId, Dictionary<string, string> payload)
	{
		Events.Add(new Entry { UserId = userId, EventId = eventId, Payload = payload });
		UnityEngine.Debug.Log("MixPanel: event " + eventId + " for user " + userId);
	}

	public static void SetUserProfile(string userId, Dictionary<string, string> payload)
	{
		Profiles.Add(new Entry { UserId = userId, Payload = payload });
		UnityEngine.Debug.Log("MixPanel: profile of user " + userId);
	}
}
