/*
 * Level 5 tutorial for a player reaching that level for the first time. Preparation makes each
 * created sidekicks handler force sidekick 2. After the start wait, three forced chains run in
 * sequence, each state installing the next from its completion callback. The tooltip shown in the
 * first state stays up through all three chains and is hidden only after the third, when hints are
 * re-enabled.
 */
using UnityEngine;

public class TutorialMaingameSidekick : TutorialBaseHook
{
    /// <summary>
    /// Used both as the current level and as the highest unlocked level in IsApplyable.
    /// </summary>
    private const int levelToTrigger = 5;

    public override void Preparation()
    {
        base.Preparation();

        // Subscribed during Preparation so the handler created afterwards receives
        // ForceSidekick(2) when its creation is raised.
        SidekicksHandler.OnCreation += handler =>
        {
            handler.ForceSidekick(2);
        };
    }

    public override void Init()
    {
        base.Init();

        CurrentState = new WaitToBeginState(() =>
            {
                CurrentState = new Chain1State();
            });
    }

    public override bool IsApplyable()
    {
        // Requires level 5 to be both the current level and the highest unlocked one, so it does
        // not trigger once a later level is unlocked.
        return CoreGameplay.Instance.LevelDataProvider.LevelIndex == levelToTrigger && ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == levelToTrigger;
    }

    class Chain1State : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/Sidekick_Tooltip") as GameObject);
            });

            HintSystemEffect.Enabled = false;

            var it = new[] { new[] { 1, 4 }, new[] { 2, 4 }, new[] { 3, 3 }, new[] { 4, 3 } }; 

            MaingameForceChain.Use(it, chainMade);

            m_highlight = TutorialHighlightOnlyChain.Show(it);

            handler.EffectHandler.SwipeFingerAnimation(it);
        }

        private void chainMade()
        {
            Handler.EffectHandler.StopSwipe();

            m_highlight.UnShow();

            // The tooltip is not hidden here; it stays visible into Chain2State and Chain3State.
            Handler.CurrentState = new Chain2State();
        }

    }

    class Chain2State : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            HintSystemEffect.Enabled = false;

            // Five cells; the last three share the first value 2 while the second value goes 3, 2,
            // 1.
            var it = new[] { new[] { 0, 2 }, new[] { 1, 2 }, new[] { 2, 3 }, new[] { 2, 2 }, new[] { 2, 1 } };

            MaingameForceChain.Use(it, chainMade);

            m_highlight = TutorialHighlightOnlyChain.Show(it);

            handler.EffectHandler.SwipeFingerAnimation(it);
        }

        private void chainMade()
        {
            Handler.EffectHandler.StopSwipe();

            m_highlight.UnShow();

            Handler.CurrentState = new Chain3State();
        }

    }


    class Chain3State : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            HintSystemEffect.Enabled = false;

            var it = new[]{ new[]{1,0},new[]{2,0},new[]{3,0}, new[]{3,1}, new[]{3,2} };

            MaingameForceChain.Use(it, chainMade);

            m_highlight = TutorialHighlightOnlyChain.Show(it);

            handler.EffectHandler.SwipeFingerAnimation(it);
        }

        private void chainMade()
        {
            Handler.EffectHandler.StopSwipe();

            m_highlight.UnShow();

            // Only the third chain hides the tooltip and restores hints, ending the sidekick
            // sequence.
            TutorialUIHandler.Instance.Get(script =>
            {
                script.UnShow();
            });

            HintSystemEffect.Enabled = true;

        }

    }

}
