/*
 * Level 30 tutorial. After the start wait it shows the killer tooltip and locks block selection;
 * the next tap hides the tooltip and unlocks selection.
 */
using UnityEngine;

public class TutorialMaingameKiller : TutorialBaseHook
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
        // Applies on level index 30 alone.
        return CoreGameplay.Instance.LevelDataProvider.LevelIndex == 30;
    }

    class ChainState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/Killer_Tooltip") as GameObject);
            });

            // Locking before WaitforNextTab means the tooltip must be tapped away before selection
            // resumes; the tap callback is the only place that unlocks it.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
            CoreGameplay.Instance.Input.WaitforNextTab(() =>
            {
                TutorialUIHandler.Instance.Get(script =>
                {
                    script.UnShow();
                });

                CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
            });
        }
    }
}
