/*
 * One debrief star. Init resets it to the filling state. UpdateFillAmount takes its fill from the
 * score handler's star progress for its index. The first time the fill reaches 1, it swaps to the
 * bump sprite and fires the animator's Start trigger.
 */
using UnityEngine;

public class UIDebriefStar : MonoBehaviour
{
    #pragma warning disable 0649
    [SerializeField] UISprite fillingSprite;    
    [SerializeField] UISprite bumpSprite;       
    [SerializeField] UISprite risingSprite;     
    #pragma warning restore 0649
    [SerializeField] Animator animator;

    bool filled;

    int startAnimHash = Animator.StringToHash("Start");

    public void UpdateFillAmount(int index, int score)
    {
        fillingSprite.fillAmount= ScoreHandler.Instance.GetStarProgress(index, score);

        // The filled flag makes that swap happen once per Init, however often the score updates.
        if (!filled && fillingSprite.fillAmount >= 1.0f)
        {  
            fillingSprite.gameObject.SetActive(false);
            bumpSprite.gameObject.SetActive(true);
            animator.SetTrigger(startAnimHash);
            filled = true;
        }
    }

    public void Init()
    {
        filled = false;
        fillingSprite.gameObject.SetActive(true);
        bumpSprite.gameObject.SetActive(false);
        risingSprite.gameObject.SetActive(false);
    }


}
