/// <summary>
/// Wraps server challenge data, taking its id, expiry and goal from that data but its progress from
/// global game data. Create turns null data into a placeholder "locked" challenge, and a real time
/// left is reported only once the savegame's highest unlocked level reaches 7.
/// </summary>
public class Challenge
{
	public Challenge()
	{
	}

	public string ChallengeId
	{
		get;
		private set;
	}

	private long ExpiryTime
	{
		get;
		set;
	}

	private ResponseChallengeData Data
	{
		get;
		set;
	}

	public int Progress
	{
		get
		{
			return GameData.Instance.CurrentChallengeProgress;
		}
	}

	public int Goal
	{
		get
		{ 
			return Data.Goal; 
		}
	}

	public bool IsDone
	{
		get
		{
			// Progress is read from GameData rather than Data.Progress, so the placeholder's
			// Progress of 0 is never used here.
			return Progress >= Goal;
		}
	}

	public string MetricID
	{
		get
		{
			return Data.TrackedMetric;
		}
	}

	public static Challenge CreateNull()
	{
		ResponseChallengeData data = new ResponseChallengeData();
		data.ChallengeId = "locked";
		data.ExpiryTime = 1;
		data.Goal = 10;
		data.Progress = 0;
		data.TrackedMetric = "locked";

		return Challenge.Create(data);
	}

    public static Challenge Create(ResponseChallengeData data)
    {
		if(data != null)
		{
			return new Challenge()
			{
				ChallengeId = data.ChallengeId,
				ExpiryTime = data.ExpiryTime,
				Data = data,
			};
		}

		// CreateNull passes non-null data back to Create, so this recursion ends after one step.
		return Challenge.CreateNull();
	}

	public int GetCurrentTimeLeft()
	{
		if (ClientHandler.Instance.CurrentSavegame == null)
		{
			return 1;
		}
		else
		{
			if (ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel >= 7)
			{
				return ClientHandler.Instance.DataSync.GetSecondsLeft(ExpiryTime);
			}
			else
			{
				return 1;
			}
		}
	}
}
