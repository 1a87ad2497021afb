using System.Collections.Generic;

/// <summary>
/// Sends a finished game as "finishGame" (queued while offline), with the challenge progress made
/// in it; the server stores stars and score and pays the soft currency.
/// </summary>
public class FinishGameRequest : GameRequest<FinishGameRequestData, FinishGameRequestResponse>
{
	public const string FinishGameAction = "finishGame";

	static FinishGameRequest m_instance;

	public static FinishGameRequest Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new FinishGameRequest();
			}
			return m_instance;
		}
	}

	FinishGameRequestData m_gameData;
	RequestChallengeProgress m_challengeProgress;

	public void SetGameData(FinishGameRequestData gameData)
	{
		m_gameData = gameData;
	}

	public void SetChallengeProgress(RequestChallengeProgress progress)
	{
		m_challengeProgress = progress;
	}

	/// <summary>
	/// Offline the game counts as finished at once, without an answer.
	/// </summary>
	public void Send()
	{
		FinishGameRequestData data = m_gameData;
		if (m_challengeProgress != null && m_challengeProgress.Metrics != null)
		{
			data.Metrics = new Dictionary<string, int>(m_challengeProgress.Metrics);
		}
		m_challengeProgress = null;

		Send(FinishGameAction, data, response => response.getMessages);
	}
}
