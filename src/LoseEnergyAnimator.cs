/*
 * After a lost level in gameplay, waits waitTimeForAnimation seconds and plays a sprite animation
 * in place of the heart icon. It then restores the icon, plays the new-heart tween and switches
 * the energy label to its real amount. Update only polls for the end of the sprite animation.
 */
using UnityEngine;

public class LoseEnergyAnimator : MonoBehaviour 
{
    [SerializeField]
    private UIPlayEnergy energyLabelHandler;

    [SerializeField]
    private UISprite heartIcon;

    [SerializeField]
    private UITweener newHeartTween;

    [SerializeField]
    private NGUISpriteAnimation loseEnergyAnimation;

    [SerializeField]
    private float waitTimeForAnimation = 1.0f;

    private bool isPlayingLoseAnimation;

    // life before playing animation
    private int energyAmount;

    /// <summary>
    /// True only inside gameplay and when the current debrief is not a win.
    /// </summary>
    private bool ShouldPlayAnimation
    {
        get 
        {
            return CoreGameplay.Instance != null 
                && !ClientHandler.Instance.MainGameClient.CurrentDebriefData.Won;        
        }
    }

    #region Awake/Start
    private void Awake()
    {
        if (ShouldPlayAnimation)
        {
            // Pairs with ShowRealAmount in StartNewHeartAnimation, which switches the label back
            // when the heart tween starts.
            energyLabelHandler.UseAmountIncremented();
            ClientHandler.Instance.Currency.OnCurrencyUpdate += UpdateCurrency;
        }
        else
        {
            // A disabled script gets no Start or Update, so no animation is scheduled.
            enabled = false;
        }
    }

    private void OnDestroy()
    {
        // ClientHandler.Instance may already be gone at teardown, hence the null check.
        if (ClientHandler.Instance != null)
        {
            ClientHandler.Instance.Currency.OnCurrencyUpdate -= UpdateCurrency;
        }
    }

    private void Start()
    {
        if (CoreGameplay.Instance != null)
        {
            if (ClientHandler.Instance != null)
            {
                // When ClientHandler.Instance is null, energyAmount keeps its default 0 and no
                // animation is scheduled.
                energyAmount = ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.CurrentEnergy + 1;
            }
            if (energyAmount > 0)
            {
                Invoke("PlayLoseAnimation", waitTimeForAnimation);
            }
        }
    }
    #endregion

    #region Update
    private void Update()
    {
        if (isPlayingLoseAnimation)
        {
            CheckAnimationEnd();
        }
    }

    // the serve doesn't update values immediately to the client. Because of that
    // this is needed
    private void UpdateCurrency(ResponseCurrencyData data)
    {
		energyAmount = data.PlayEnergyData.CurrentEnergy + 1;
    }
    #endregion

    private void PlayLoseAnimation()
    {
        heartIcon.gameObject.SetActive(false);
        loseEnergyAnimation.gameObject.SetActive(true);
        loseEnergyAnimation.ResetToBeginning();
        loseEnergyAnimation.Play();
        isPlayingLoseAnimation = true;
    }

    private void CheckAnimationEnd()
    {
        if (!loseEnergyAnimation.isPlaying)
        {
            EndLoseAnimation();
            StartNewHeartAnimation();
            // Disabling the component ends the per-frame polling once the sequence has run.
            enabled = false;
        }
    }

    private void EndLoseAnimation()
    {
        heartIcon.gameObject.SetActive(true);
        loseEnergyAnimation.gameObject.SetActive(false);
        isPlayingLoseAnimation = false;
    }

    private void StartNewHeartAnimation()
    {
        energyLabelHandler.ShowRealAmount();
        newHeartTween.ResetToBeginning();
        newHeartTween.PlayForward();
    }
}
