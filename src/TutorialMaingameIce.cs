/*
 * Level 10 tutorial. After the start wait it shows the ice tooltip, disables hints and forces one
 * highlighted three-cell chain. Once that chain is made, the highlight, swipe animation and
 * tooltip are removed and hints come back.
 */
using UnityEngine;

public class TutorialMaingameIce : TutorialBaseHook
{
    public override void Preparation()
    {
        base.Preparation();
    }

    public override void Init()
    {
        base.Init();

        CurrentState = new WaitToBeginState(() =>
        {
            CurrentState = new ChainState();
        });
    }

    public override bool IsApplyable()
    {
        // Applies on level index 10 alone, without checking save progress.
        return CoreGameplay.Instance.LevelDataProvider.LevelIndex == 10;
    }

    class ChainState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/Ice_Tooltip") as GameObject);
            });

            HintSystemEffect.Enabled = false;

            // Coordinate pairs shared by the forced chain, the highlight and the swipe animation.
            var it = new[]{new[]{2,2},new[]{3, 1},new[]{4,2} };

            MaingameForceChain.Use(it, chainMade);

            m_highlight = TutorialHighlightOnlyChain.Show(it);

            handler.EffectHandler.SwipeFingerAnimation(it);
        }

        private void chainMade()
        {
            Handler.EffectHandler.StopSwipe();

            m_highlight.UnShow();

            TutorialUIHandler.Instance.Get(script =>
            {
                script.UnShow();
            });

            // Hints were turned off in Apply and are restored only here, after the chain is made.
            HintSystemEffect.Enabled = true;
        }
    }
}
