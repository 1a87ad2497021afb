/*
 * Tints every background sprite with translucent white once the grid is built, and makes the
 * background under each flushed block glow. Each flush queues a Blink that records its start time
 * and sprite. Update blends every queued sprite from the idle colour toward GlowColor along
 * BlinkCurve. After EffectDuration it resets the sprite to idle and drops it from the front of the
 * queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridBackgroundEffect : MonoBehaviour
{
    private Color m_colorIdle;

    public float Alpha = 0.2f;

    public AnimationCurve BlinkCurve = AnimationCurve.Linear(0, 0, 1, 1);
    public float EffectDuration = 5.0f;
    public Color GlowColor = Color.red;

    private LinkedList<Blink> m_listBlinks = new LinkedList<Blink>();
    private PathologicalGames.SpawnPool m_pool;


    public void Start()
    {
        CoreGameplay.Instance.Logic.Events.SelectionVisualFlushEvent += SelectionVisualFlushEvent;
        CoreGameplay.Instance.Logic.Events.GridInitializedEvent += GridInitializedEvent;
        // Idle colour is white with the configured Alpha, 0.2 by default; the grid setup and every
        // blink's reset share it.
        m_colorIdle = new Color(1.0f, 1.0f, 1.0f, Alpha);		
    }

    private void GridInitializedEvent()
    {
        for (int x = 0; x < CoreGameplay.Instance.LevelDataProvider.Columns; x++)
        {
            for (int y = 0; y < CoreGameplay.Instance.LevelDataProvider.Rows; y++)
            {
                GridElement element = CoreGameplay.Instance.Grid.GetContainer(x, y).Background;
                tk2dSprite sprite = element.GridVisual.Current.GetComponent<tk2dSprite>();
                if (sprite != null)
                {
                    sprite.color = m_colorIdle;
                }
            }
        }
    }

    private void SelectionVisualFlushEvent( Block block , BlockBehaviour source, int indexOfSelection, int sizeOfSelection)
    {
        if (block == null)
        {
            return;
        }

        Blink blink = new Blink(this, block);
        blink.StartTime = Time.time;
        GridElement element = CoreGameplay.Instance.Grid.GetContainer(block.BlockPositioner.BoardX, block.BlockPositioner.BoardY).Background;
        blink.Sprite = element.GridVisual.Current.GetComponent<tk2dSprite>();
        if (blink.Sprite == null)
        {
            Debug.LogError("The GridElement (Background) is no tk2dSprite. Please remove the 'GridBackgroundEffect'");
            return;
        }
        m_listBlinks.AddLast(blink);
    }

    public void Update()
    {
        foreach (Blink blink in m_listBlinks)
        {
            blink.Update();
        }

        // Blinks are appended in flush order, so the front is the oldest and the loop can stop at
        // the first one still running.
        while (m_listBlinks.Count > 0 && m_listBlinks.First.Value.StartTime + EffectDuration < Time.time)
        {
            Blink blink = m_listBlinks.First.Value;
            blink.End();
            m_listBlinks.RemoveFirst();
        }
    } 


    private class Blink
    {
        private GridBackgroundEffect m_effect;

        public Blink(GridBackgroundEffect effect, Block block)
        {
            m_effect = effect;
        }
        public float StartTime { get; set; }

        public tk2dSprite Sprite { get; set; }

        public void Update()
        {
            // Normalised elapsed time: with EffectDuration 5 and 2 s elapsed, progress is 0.4,
            // which the default linear curve keeps, giving a colour 40% of the way to GlowColor.
            float progress = (1f / m_effect.EffectDuration) * (Time.time - StartTime);
            progress = m_effect.BlinkCurve.Evaluate(progress);
            Color c = Color.Lerp(m_effect.m_colorIdle, m_effect.GlowColor, progress);
            Sprite.color = c;
        }


        public void End()
        {
            // Restores the idle tint so the cell does not stay partly lit after its blink expires.
            Sprite.color = m_effect.m_colorIdle;
        }
    }
}
