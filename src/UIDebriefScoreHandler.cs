/*
 * Init hides the high-score badge and resets the stars, then starts a coroutine. The coroutine
 * counts the shown score from 0 to the final value over scoreAnimLength seconds along an easing
 * curve, updating the stars on each step. At the end it shows the badge for a new high score and
 * invokes the completion callback.
 */
using System.Collections;
using UnityEngine;

public class UIDebriefScoreHandler : MonoBehaviour
{
    [SerializeField]
    AnimationCurve m_animCurveScoreCount = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    [SerializeField]
    UILabel scoreLabel;
    [SerializeField]
    UIDebriefStar[] stars;
    [SerializeField]
    GameObject highScoreSprite;

    [SerializeField]
    float scoreAnimLength = 1f;

    private bool reachedNewHighScore;
    private System.Action CompletedAnimations;

    public void Init(int score, bool reachedNewHighScore, System.Action completedAnimations)
    {
        InitHighScoreBadge(reachedNewHighScore);
        CompletedAnimations = completedAnimations;
        InitStars();
        StartCoroutine(CountScore(score));
    }

    private void InitHighScoreBadge(bool reachedNewHighScore)
    {
        this.reachedNewHighScore = reachedNewHighScore;
        highScoreSprite.SetActive(false);
    }

    private void InitStars()
    {
        for (int i = 0; i < stars.Length; i++)
            stars[i].Init();
    }

    IEnumerator CountScore(int finalScore)
    {
        int currentScore = 0;
        float currentTime = 0.0f;
        while(currentTime < scoreAnimLength)
        {
            // Example: final score 1000 and length 1 with the default ease curve give about 500 at
            // currentTime 0.5, floored to an int.
            currentScore = Mathf.FloorToInt(Mathf.Lerp(0, finalScore, m_animCurveScoreCount.Evaluate(currentTime / scoreAnimLength)));
            SetScore(currentScore);
            currentTime += Time.deltaTime;
            // The loop takes one step per frame and advances time by the frame's deltaTime.
            yield return new WaitForEndOfFrame();
        }
        // The loop exits on the first frame at or past the length, before the end value was shown,
        // so the final score is set explicitly.
        SetScore(finalScore);
        CheckHighScore();
    }

    private void CheckHighScore()
    {
        if (reachedNewHighScore)
        {
            highScoreSprite.SetActive(true);
            SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/Debrief/Event_New_Highscore");
        }
        // The completion callback is optional.
        if (CompletedAnimations != null)
            CompletedAnimations();
    }

    private void SetScore(int score)
    {
        scoreLabel.text = LocText.Instance.GetFormattedNumber(score);
        for (var i = 0; i < stars.Length; i++)
            stars[i].UpdateFillAmount(i, score);
    }
}
