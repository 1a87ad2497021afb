/*
 * Per-block mutable state gathered during play: how the block was dismantled, the chain it was
 * flushed in, damage modifiers, position offsets and free-form keyed user data.
 */
using UnityEngine;

using System.Collections.Generic;

public class BlockInformation {
    private CritBehaviour m_critDismantledWith;
    private Dictionary<string, object> m_userData = new Dictionary<string, object>();
    private List<Block> m_flushedSelection;

    public BlockInformation() {
        AttackFeedbackObjects = new List<Transform>();
        AdditionalDamageMultiplier = 1.0f;
        // -1 marks that no tap distance has been measured yet; BlockPositioner.IsInVisual writes
        // the squared distance here.
        DistanceToTabSquared = -1.0f;
        PositionOffset = new Dictionary<string, BlockPositionOffset>();
    }

    public float DistanceToTabSquared {
        get;
        set;
    }

    public bool JokerDismantled {
        get;
        set;
    }

    public bool CriticalDismantled {
        get { return m_critDismantledWith != null; }
    }

    public CritBehaviour CritDismantledWith {
        get { return m_critDismantledWith; }
    }

    public bool RocketDismantle {
        get;
        set;
    }

    public Dictionary<string, BlockPositionOffset> PositionOffset {
        get;
        set;
    }

    public float AdditionalDamageMultiplier {
        get;
        set;
    }

    public List<Transform> AttackFeedbackObjects {
        get;
        private set;
    }

    public List<Block> FlushedInChain {
        get { return m_flushedSelection; }
        set {
            m_flushedSelection = value;
            foreach(Block block in m_flushedSelection) {
                // The type must match exactly, so subclasses of Joker do not count; this setter
                // only ever sets the flag to true and never clears it.
                if (block.Behaviour.GetType() == typeof(Joker)) {
                    JokerDismantled = true;
                    break;
                }
            }
        }
    }

    public void Update() {
        // Advances every offset so that BlockPositioner can sum their current values.
        foreach (BlockPositionOffset offset in PositionOffset.Values) {
            offset.Update();
        }
    }

    public void SetCriticalDismantled(CritBehaviour with) {
        m_critDismantledWith = with;
    }

    public object GetUserInfo(string key) {
        // A missing key and a stored null both return null.
        if (!m_userData.ContainsKey(key)) {
            return null;
        }
        return m_userData[key];
    }

    public void SetUserInfo(string key, object data) {
        // Inserts or overwrites, so a repeated key keeps its last value.
        if (m_userData.ContainsKey(key)) {
            m_userData[key] = data;
        }
        else {
            m_userData.Add(key, data);
        }
    }
}
