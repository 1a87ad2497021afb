/*
 * Level 20 tutorial. After the start wait it shows the plating tooltip, disables hints and forces
 * a four-cell chain. Once the chain is made, the highlight, swipe animation and tooltip are
 * cleared and hints are re-enabled.
 */
using UnityEngine;

public class TutorialMaingamePlating : TutorialBaseHook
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
        // Applies on level index 20 whatever the save progress.
        return CoreGameplay.Instance.LevelDataProvider.LevelIndex == 20;
    }

    class ChainState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);


            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/Plating_Tooltip") as GameObject);
            });
            HintSystemEffect.Enabled = false;


            // Four pairs sharing the first value 1 while the second steps 4, 3, 2, 1; the same
            // array feeds the forced chain, the highlight and the swipe animation.
            var it = new[]{new[]{1,4},new[]{1,3}, new[]{1,2}, new[]{1,1} }; 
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

            HintSystemEffect.Enabled = true;
        }
    }
}
