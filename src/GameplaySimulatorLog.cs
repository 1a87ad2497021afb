using System.Text;
using UnityEngine;

/// <summary>
/// Log of the simulator's games: after each game it prints the statistics that the
/// GameMainStatCollector on the same object has gathered so far.
/// </summary>
public class GameplaySimulatorLog : MonoBehaviour
{
	private float m_startTime;
	private float m_gameStartTime;

	public void StartLog()
	{
		m_startTime = Time.realtimeSinceStartup;
		Debug.Log("Simulation started.");
	}

	public void BeginNewGame()
	{
		m_gameStartTime = Time.realtimeSinceStartup;
	}

	public void PrintLog()
	{
		GameMainStatCollector stats = GetComponent<GameMainStatCollector>();
		StringBuilder log = new StringBuilder();
		log.AppendLine("Games: " + stats.NumberOfGames + " Wins: " + stats.NumberOfWins + " Losses: " + stats.NumberOfLosses + " Almost won: " + stats.NumberOfAlmostWon);
		log.AppendLine("Game time: " + (Time.realtimeSinceStartup - m_gameStartTime) + " s, total: " + (Time.realtimeSinceStartup - m_startTime) + " s");
		foreach (var stat in stats.Stats)
		{
			log.AppendLine(stat.Key + ": last " + stat.Value.LastValue + ", average " + stat.Value.Average + " (wins " + stat.Value.AverageOverWins + ", losses " + stat.Value.AverageOverLoss + ")");
		}
		Debug.Log(log.ToString());
	}
}
