/*
 * Level 40 tutorial. After the start wait, a tooltip locks selection until the next tap. The first
 * flushed selection then locks selection again, starts a 2.0 wait, and shows a second tooltip that
 * also stays until tapped.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialMaingameBurn : TutorialBaseHook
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
        // Applies on level index 40 whatever the save progress.
        return CoreGameplay.Instance.LevelDataProvider.LevelIndex == 40;
    }

    class ChainState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/Burn_Tooltip") as GameObject);
            });

            // Selection stays locked while the tooltip is up; the tap callback hides the tooltip
            // and unlocks selection.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
            CoreGameplay.Instance.Input.WaitforNextTab(() =>
            {
                TutorialUIHandler.Instance.Get(script =>
                {
                    script.UnShow();
                });

                CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
            });

            CoreGameplay.Instance.Logic.Events.SelectionFlushEvent += onSelectionFlushEvent;
        }

        private void onSelectionFlushEvent(List<Block> selection)
        {
            // Unsubscribing first means only the first flushed selection advances the tutorial.
            CoreGameplay.Instance.Logic.Events.SelectionFlushEvent -= onSelectionFlushEvent;

            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

            // WaitState(2.0f, ...) replaces ChainState as the current state and runs this callback
            // when it finishes, showing the second tooltip.
            Handler.CurrentState = new WaitState(2.0f, () =>
            {
                TutorialUIHandler.Instance.Get(script =>
                {
                    script.Show(Resources.Load("GameMain/Tutorial/Tooltips/BurnField_Tooltip") as GameObject);
                });

                CoreGameplay.Instance.Input.WaitforNextTab(() =>
                {
                    TutorialUIHandler.Instance.Get(script =>
                    {
                        script.UnShow();
                    });

                    CoreGameplay.Instance.Logic.BlockSelection.Lock = false;
                });
            });
        }
    }
}
