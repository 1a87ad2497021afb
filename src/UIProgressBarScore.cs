/*
 * A slider showing progress toward star m_iID, set from the score handler on each score change
 * while enabled. The Value setter updates the slider, and ValueChanged runs only when the value
 * differs from the last one. ValueChanged shows the filled overlay at 1 or above and hides it
 * below. The first time the bar fills, it spawns a particle effect from the FX pool at the anchor
 * and despawns it after the particle duration.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class UIProgressBarScore : MonoBehaviour
{
    [SerializeField] private int m_iID;
    [SerializeField] private UISprite m_spriteFilledOverlay;
    [SerializeField] private GameObject m_goFilledFX;
    [SerializeField] private Transform m_trFXAnchor;

    private float m_fCurrentValue;
    private float m_fLastValue;

    private UISlider m_slider;
    private bool m_bFilled;

    void Awake()
    {
        m_bFilled = false;

        // -1 differs from 0, so the Value = 0 below always runs ValueChanged, which hides the
        // overlay at start.
        m_fLastValue = -1;

        Value = 0;
    }

    void OnEnable()
    {
        ScoreHandler.Instance.Events.ScoreChangeEvent += ScoreChangedEvent;
    }

    void OnDisable()
    {
        if(ScoreHandler.Instance != null)
        {
            ScoreHandler.Instance.Events.ScoreChangeEvent -= ScoreChangedEvent;
        }
    }

    private void ScoreChangedEvent(int scoreChange, int score)
    {
        Value = ScoreHandler.Instance.GetStarProgress(m_iID);
    }

    public float Value
    {
        get
        {
            return m_fCurrentValue;
        }

        set
        {
            if (m_slider == null)
            {
                m_slider = GetComponent<UISlider>();
            }

            m_fCurrentValue = value;
            m_slider.value = m_fCurrentValue;

            if (m_fCurrentValue != m_fLastValue)
            {
                ValueChanged(m_fCurrentValue);
            }

            m_fLastValue = m_fCurrentValue;
        }
    }

    private void PlayFilledAnimation()
    {
        PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools["FX"];

        GameObject g = pool.Spawn(m_goFilledFX.transform).gameObject;
        g.transform.parent = m_trFXAnchor;
        g.transform.localPosition = new Vector3(0, 0, 0);
        g.particleSystem.time = 0;
        g.particleSystem.Play();
        pool.Despawn(g.transform, g.particleSystem.duration);
    }

    private void ValueChanged(float newValue)
    {
        if (m_fCurrentValue >= 1)
        {
            if(!m_spriteFilledOverlay.gameObject.activeSelf)
            {
                m_spriteFilledOverlay.gameObject.SetActive(true);
            }

            if(!m_bFilled)
            {
                // m_bFilled is set false only in Awake, so the effect plays at most once per
                // component lifetime.
                m_bFilled = true;
                PlayFilledAnimation();
            }
        }
        else if(m_spriteFilledOverlay.gameObject.activeSelf)
        {
            m_spriteFilledOverlay.gameObject.SetActive(false);
        }
    }
}
