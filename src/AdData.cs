using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The server's settings for one ad type: the providers to try, in order, and numbers such as
/// "cooldown_in_minutes" or "frequency".
/// </summary>
public class AdData
{
	private readonly Dictionary<string, int> values;

	public AdData(string[] providerPriority, Dictionary<string, int> values)
	{
		this.ProviderPriority = providerPriority ?? new string[0];
		this.values = values ?? new Dictionary<string, int>();
	}

	public string[] ProviderPriority
	{
		get;
		private set;
	}

	/// <summary>
	/// 0 when the key is missing, which turns the setting off.
	/// </summary>
	public int GetInt32(string key)
	{
		int value;
		return this.values.TryGetValue(key, out value) ? value : 0;
	}

	public override string ToString()
	{
		return "Ad providers: " + string.Join(", ", this.ProviderPriority) + "; " + string.Join(", ", this.values.Select(o => o.Key + " = " + o.Value).ToArray());
	}
}
