/*
 * Gathers per-game statistics across repeated games and keeps win/loss aggregates for each named
 * stat. Events raised during a game add to a ValueHolder's current value through reportStat.
 * OnGameFinished adds end-of-game values, updates the game counters, and then folds every holder's
 * current value into its lifetime, min and max figures by outcome. BeginNewGame must be called
 * each game so that selection and fever events are counted.
 */
using System.Collections.Generic;
using UnityEngine;
public class GameMainStatCollector : MonoBehaviour
{
    /// <summary>
    /// One statistic: a running value for the current game plus lifetime totals and min/max split
    /// by win or loss. Handler must be set before the averages are read.
    /// </summary>
    public class ValueHolder
    {
        private int m_maxWinValue = 0;
        /// <summary>
        /// Min values start at int.MaxValue and keep it until a game with that outcome is recorded;
        /// max values start at 0, so an all-negative series never raises them.
        /// </summary>
        private int m_minWinValue = int.MaxValue;
        private int m_maxLossValue = 0;
        private int m_minLossValue = int.MaxValue;
        private int m_value = 0;
        private int m_lastValue = 0;
        private int m_lifetimeValue = 0;
        private int m_lifetimeWinValue = 0;
        private int m_lifetimeLossValue = 0;

        public GameMainStatCollector Handler { get; set; }

        public int MaxWinValue { get { return m_maxWinValue; } }
        public int MinWinValue { get { return m_minWinValue; } }
        public int MaxLossValue { get { return m_maxLossValue; } }
        public int MinLossValue { get { return m_minLossValue; } }
        public int CurrentValue { get { return m_value; } }
        public int LastValue { get { return m_lastValue; } }
        /// <summary>
        /// Float division by the handler's counters: with no games or no wins these give NaN for a
        /// zero total, or Infinity otherwise. A stat first created in game 3 with value 5 averages
        /// 5/3 after three games.
        /// </summary>
        public float Average { get { return (float)m_lifetimeValue / Handler.m_numberOfGames; } }
        public float AverageOverWins { get { return (float)m_lifetimeWinValue / Handler.m_numberOfWins; } }
        public float AverageOverLoss { get { return (float)m_lifetimeLossValue / (Handler.m_numberOfGames - Handler.m_numberOfWins); } }

        public void AddValue(int value)
        {
            m_value += value;
        }

        /// <summary>
        /// Called once per holder at game end. It records the game's value by outcome, then zeroes
        /// it for the next game. Holders untouched in a game record 0.
        /// </summary>
        public void ResetValue(bool win)
        {
            if (win)
            {
                m_lifetimeWinValue += m_value;
                m_maxWinValue = Mathf.Max(m_maxWinValue, m_value);
                m_minWinValue = Mathf.Min(m_minWinValue, m_value);
            }
            else
            {
                m_lifetimeLossValue += m_value;
                m_maxLossValue = Mathf.Max(m_maxLossValue, m_value);
                m_minLossValue = Mathf.Min(m_minLossValue, m_value);
            }

            m_lifetimeValue += m_value;
            m_lastValue = m_value;
            m_value = 0;
        }
    }

    private const int CloseEnemyHP = 100;

    private const string ChainKey = "er_Chain";
    private const string FeverTimes = "Number_of_Fevertimes";
    private const string CombosUsed = "Number_of_Comboblocks_used";
    private const string Splashes = "Number_of_Splashes";
    private const string GameWon = "Game_Won";
    private const string GameLose = "Game_Lose";
    private const string Score = "Score";
    private const string Ducks = "Number_of_Ducks";
    private const string Moves = "Number_of_Moves";
    private const string CloseLoss = "Number_of_close_loss";
    private const string EnemyHPLeft = "Number_of_enemy_hp_left";

    private int m_numberOfGames = 0;
    private int m_numberOfWins = 0;
    private int m_numberOfAlmostWon = 0;

    public Dictionary<string, ValueHolder> Stats
    {
        get { return m_stats; }
    }
    private Dictionary<string, ValueHolder> m_stats = new Dictionary<string, ValueHolder>();

    // Gamestats
    public int NumberOfGames { get { return m_numberOfGames; } }
    public int NumberOfWins { get { return m_numberOfWins; } }
    public int NumberOfAlmostWon { get { return m_numberOfAlmostWon; } }
    public int NumberOfLosses { get { return m_numberOfGames - m_numberOfWins; } }

    /// <summary>
    /// Adds to an existing stat or creates one; returns true only when the key was new.
    /// </summary>
    private bool reportStat(string key, int value)
    {
        if (m_stats.ContainsKey(key))
        {
            m_stats[key].AddValue(value);
            return false;
        }
        else
        {
            ValueHolder holder = new ValueHolder();
            holder.Handler = this;
            holder.AddValue(value);
            m_stats.Add(key, holder);
            return true;
        }
    }

    /// <summary>
    /// Subscribes again on each call, so it should be called once per loaded game.
    /// </summary>
    public void BeginNewGame()
    {
        CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += SelectionFlushEvent;
        GameStateHandler.Instance.Events.FeverTimeEnded += FeverTimeStarted;
    }

    public void OnGameFinished(bool win)
    {
        // End-of-game values are reported before the ResetValue loop below, so they count toward
        // this game.
        reportStat(Splashes, GameStateHandler.Instance.SplashTime.CurrentNumberOfSplashes);

        if (win)
        {
            reportStat(GameWon, 1);
        }
        else
        {
            reportStat(GameLose, 1);
        }

        EnemyList enemies = CombatHandler.Instance.Enemies;

        if (!win)
        {
            // A close loss means losing on the last enemy with at most 100 HP left on it.
            if (enemies.CurrentIndex == enemies.Count - 1 && enemies.Current.HitPoints <= CloseEnemyHP)
            {
                m_numberOfAlmostWon++;
                reportStat(CloseLoss, 1);
            }

            int enemyHP = 0;
            // Sums the HP of the current enemy and of every enemy after it.
            for (int i = enemies.CurrentIndex; i < enemies.Count; i++)
            {
                enemyHP += enemies.GetEnemy(i).HitPoints;
            }

            reportStat(EnemyHPLeft, enemyHP);
        }

        reportStat(Score, ScoreHandler.Instance.Score);
        reportStat(Ducks, ScoreHandler.Instance.EarnedStars);
        m_numberOfGames++;
        if (win)
        {
            m_numberOfWins++;
        }

        // Iterates every holder ever created, not just those reported this game.
        foreach (var holder in m_stats.Values)
        {
            holder.ResetValue(win);
        }
    }


    private void FeverTimeStarted()
    {
        reportStat(FeverTimes, 1);
    }

    private void SelectionFlushEvent(List<Block> selection)
    {
        if (selection.Count >= CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
        {
            // Key per chain length, e.g. 5 gives "z__5er_Chain" and 12 gives "z_12er_Chain".
            var newOne = reportStat("z_" + (selection.Count < 10 ? "_" : string.Empty) + selection.Count + ChainKey, 1);
            if (newOne)
            {
                // When a length is seen for the first time, zero-value keys are made for every
                // length from MatchNumber up to it. With MatchNumber 3, a first chain of 6 also
                // creates 3, 4 and 5; adding 0 to existing keys changes nothing.
                for (var i = CoreGameplay.Instance.Logic.BlockSelection.MatchNumber; i < selection.Count; i++)
                {
                    reportStat("z_" + (i < 10 ? "_" : string.Empty) + i + ChainKey, 0);
                }
            }

            reportStat(Moves, 1);
        }

        // Single-block selections whose behaviour is SingleTab are counted as combo blocks used.
        if (selection.Count == 1 && selection[0].Behaviour.SingleTab)
        {
            reportStat(CombosUsed, 1);
        }
    }
}
