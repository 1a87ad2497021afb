/*
 * Shows introductory tutorials in the main game when a new kind of block behaviour appears. Init
 * subscribes to the grid-initialized and behaviour-changed events. When a block becomes a Cleaner,
 * the cleaner key goes to the tutorial framework's Solve with a callback that shows the plug
 * tooltip. The tooltip variant of showTutorial freezes game time and locks block selection until
 * the next tap, then solves the key and undoes both.
 */
using UnityEngine;

public class MaingameTutorialIntroductionHandler
{
    // some common tutorial intros
    private const string PlatingIntro = "tutorial_*explain plating*";
    private const string IceIntro = "tutorial_*explain ice*";
    private const string KillerBlockIntro = "tutorial_*explain killerblock*";
    private const string BurnBlockIntro = "tutorial_*explain burnblock*";
    private const string DartsIntro = "tutorial_*explain pufferthing*";
    private const string CleanerIntro = "tutorial_*explain plug*";


    #region Main stuff

    public MaingameTutorialIntroductionHandler()
    {
        
    }

    public void Init()
    {
        CoreGameplay.Instance.Logic.Events.GridInitializedEvent += OnGridInitializedEvent;

        CoreGameplay.Instance.Logic.Events.OnBlockBehaviourChanged += OnBlockBehaviourChanged;
    }

    private void OnBlockBehaviourChanged(BlockBehaviour old, BlockBehaviour now)
    {
        // No intros are shown once the game has finished.
        if (CoreGameplay.Instance.Logic.Events.GameFinished)
        {
            return;
        }

        //cleaner
        if (now.GetType() == typeof(Cleaner))
        {
            HPTutorialFramework.Instance.Solve(CleanerIntro, () =>
            {
                showTutorial(CleanerIntro, Resources.Load("GameMain/Tutorial/Tooltips/FirstPlug_Tooltip") as GameObject);
            });
        }
    }

    private void OnGridInitializedEvent()
    {

    }

    #endregion

    #region Helper stuff

    private void initHook(string key, System.Func<bool> condition)
    {
        HPTutorialFramework.Instance.ApplyHook(key, () =>
        {
            showTutorial(key);
        }, condition, false);
    }

    /// <summary>
    /// In this popup variant, the time scale is 0 while the popup is open. When the popup reports
    /// closing, the key is solved and the time scale goes back to 1.
    /// </summary>
    private void showTutorial(string key)
    {
        MaingameUITutorialPopupHandler.Instance.Get(script =>
        {
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0;
            script.Show(key, () =>
            {
                HPTutorialFramework.Instance.Solve(key, null);
                CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1;
            });

        });
    }

    private void showTutorial(string key, GameObject prefab)
    {

        TutorialUIHandler.Instance.Get(script =>
        {
            script.Show(prefab);
        });

        // Game time and block selection stay frozen until the next tap. That tap solves the key,
        // restores time, unlocks selection and hides the tooltip.
        CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0;

        CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

        CoreGameplay.Instance.Input.WaitforNextTab(() =>
        {
            HPTutorialFramework.Instance.Solve(key, null);
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1;

            CoreGameplay.Instance.Logic.BlockSelection.Lock = false;

            TutorialUIHandler.Instance.Get(script =>
            {
                script.UnShow();
            });
        });

    }


    #endregion
}
