/*
 * Builds a summary of a finished game from the score and gameplay singletons, stores it on the
 * gameplay events and, when SendServerData is set, hands it to a world map loader. Instances come
 * only from Create, since the constructor is private. On a loss no stars are counted and the score
 * is -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainGameDebriefData
{


    private MainGameDebriefData (bool win)
	{
        DucksGained = win ? ScoreHandler.Instance.EarnedStars : 0;
        Score = win ? ScoreHandler.Instance.Score : -1;
        Level = CoreGameplay.Instance.LevelDataProvider.LevelIndex;
       
        List<int> combos = ScoreHandler.Instance.SoftCurrencyHandler.Combos;
        List<int[]> combosList = new List<int[]>();
        
        // Keeps only the nonzero combo counts, as [index, count] pairs, so counts {0,2,0,1} give
        // {1,2} and {3,1}.
        for (int i = 0; i < combos.Count; i++)
        {
            if (combos[i] == 0)
            {
                continue;
            }
            combosList.Add(new int[] {i, combos[i]});
        }

        Combos = new int[combosList.Count][];
        
        for (int i = 0; i < combosList.Count; i++)
        {
            Combos[i] = combosList[i];
        }
	}

    public int DucksGained { get; private set; }
    public int Score { get; private set; }
    public int[][] Combos { get; private set; }
	public int Level { get; set; }
	public int OldScore { get; private set; }

    public static MainGameDebriefData Create(bool win)
    {
        MainGameDebriefData debrief = new MainGameDebriefData(win);
        CoreGameplay.Instance.Logic.Events.DebriefData = debrief;

        if (CoreGameplay.Instance.SendServerData)
        {
            new WorldMapDataLoader().WriteIfPossible(debrief);
        }

        return debrief;
    }

    public void DebugPrint()
    {
        Debug.Log("Score: " + Score + "\nDucks: " + DucksGained);
    }
}
