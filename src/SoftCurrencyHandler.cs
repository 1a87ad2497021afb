/*
 * Awards soft currency for each flushed block selection according to its size. The lookup table is
 * built from ItemBalancing's flat size/amount pairs. It also counts how many selections of each
 * size reached the match number. Start must run before any flush, because it builds the table and
 * subscribes to the flush event.
 */
using UnityEngine;

using System.Collections.Generic;

public class SoftCurrencyHandler {

  List<int> m_countedCombos = new List<int>();

  public List<int> Combos { get { return m_countedCombos; } }

  int m_earnedCurrency;
  public int Earned {
    get {
      GameplayEvents events = CoreGameplay.Instance.Logic.Events;
      if(events.GameFinished)
        return m_earnedCurrency;
      else
        return m_earnedCurrency;
    }
  }
  
  int[] m_earnMapping;

  public void Start () {
    setupMapping();
    CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += FlushedCombo;
  }
    
  /// <summary>
  /// Sizes from Length-1 upward take the last entry. With a table of length 6, selections of 5 and
  /// 9 both use entry 5.
  /// </summary>
  public void FlushedCombo (List<Block> selection) {
    if (selection.Count >= m_earnMapping.Length - 1)
      earn(m_earnMapping[m_earnMapping.Length - 1]);
    else
      earn(m_earnMapping[selection.Count]);
    if (selection.Count >= CoreGameplay.Instance.Logic.BlockSelection.MatchNumber)
      countCombo(selection.Count);
  }

  private void countCombo (int sizeOfCombo) {
    // The list is padded with zeros so that index sizeOfCombo exists. A first combo of 4 gives
    // [0,0,0,0,1].
    while (m_countedCombos.Count < sizeOfCombo + 1)
      m_countedCombos.Add(0);
    m_countedCombos[sizeOfCombo]++; 
  }

  private void earn (int amount) {
    m_earnedCurrency += amount;
    // Amounts of zero or less still change the total but raise no event.
    if (amount > 0)
      ScoreHandler.Instance.Events.NotifySoftCurrencyEarned(amount, m_earnedCurrency);
  }

  private void setupMapping () {
    int[] mapping = CoreGameplay.Instance.ItemBalancing.SoftCurrencyComboMapping;
    int max = 0;
    // The mapping is read as pairs, with sizes at even indices and amounts after them.
    for (int i=0; i < mapping.Length; i+=2) {
      max = Mathf.Max(mapping[i], max);
    }
    if (max > 50) {
      Debug.LogError("There is in the Softcurrency Balancing Data a combo of: " + max + ". Are you sure?");
    }
    m_earnMapping = new int[max+1];
    for (int i=0; i < mapping.Length; i+=2) {
      m_earnMapping[mapping[i]] = mapping[i+1];
    }
    int last = 0;
    // Gaps are filled with the previous amount. Pairs {3,10, 5,20} give [0,0,0,10,10,20], and an
    // explicit amount of 0 is overwritten the same way.
    for (int i=0; i < m_earnMapping.Length; i++) {
      if (m_earnMapping[i] == 0)
        m_earnMapping[i] = last;
      else
        last = m_earnMapping[i];
    }
  }
}
