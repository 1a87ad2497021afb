/*
 * Level 1 tutorial built as a chain of State objects. It runs a forced three-cell chain, then a
 * slowed view of the resulting attacks with damage markers, then a wait for the avatar to be hit.
 * A forced six-cell chain and a forced single-cell combo tap follow, and closing tooltips end the
 * sequence before hints and selection return. Each state shows its tooltip in Apply and installs
 * its successor from a completion callback or from Update. Selection is locked between prompts and
 * unlocked when the next forced chain is expected.
 */
using UnityEngine;

public class TutorialMaingameHook : TutorialBaseHook
{
    public override void Init()
    {
        base.Init();

        // Sets the combo handler's MaxComboNumber to the first entry of SpawnAfterComboNumber once
        // that handler is available.
        ComboBlockHandler.Instance.Get(script =>
        {
            script.MaxComboNumber = CoreGameplay.Instance.BlockDataProvider.SpawnAfterComboNumber[0];
        });

        CurrentState = new WaitToBeginState(() =>
        {
            CurrentState = new FirstChainState();
        });
    }

    public override bool IsApplyable()
    {
        // True only on level 1 when the highest unlocked level is still 1, or when the client is
        // set not to use the server.
        return CoreGameplay.Instance.LevelDataProvider.LevelIndex == 1 && (ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel == 1 || ClientHandler.Instance.MainGameClient.DontUseServer);
    }
		
		
		
    class FirstChainState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FirstBubble_Tooltip") as GameObject);
            });

            // Hints stay disabled through every later state until the final wait in
            // ShowComboblockState turns them back on.
            HintSystemEffect.Enabled = false;

            // Each inner pair is one cell coordinate; the same array drives the forced chain, the
            // highlight and the finger swipe animation.
            var it = new[]{new[]{1,2},new[]{2,2},new[]{3,1} };

            // chainMade is the completion callback; it clears this state's visuals and installs
            // FishFlyState.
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

            Handler.CurrentState = new FishFlyState();
        }
    }

    class FishFlyState : State
    {
        private DelayedAction m_bufferedDelayHandler;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
            {
                script.Show(Resources.Load("GameMain/Tutorial/Tooltips/ShowDamageOnEnemy_Tooltip") as GameObject);
            });
				

            // Selection remains locked through this state and EnemyDoesDamageState until
            // SecondChainState unlocks it.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;
				
            // Slows logic time to 0.35 while the attacks travel; EnemyDoesDamageState changes it
            // to 0.4 and longChainPrepare restores 1.
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0.35f;

            // Starts at -1 so the first increment gives index 0; indices 0 and 1 are skipped and
            // every later action gets a damage marker. With five actions, markers go on indices 2,
            // 3 and 4.
            var i = -1;
            foreach (var action in GameObject.Find("Game").GetComponentInChildren<FishBubbleAttackEffect>().DelayHandler.CurrentActions)
            {
                i++;
                if (i < 2)
                    continue;
					
                // The cast requires every action from index 2 onward to be a TransferAction; any
                // other type throws InvalidCastException.
                var act = (FishBubbleAttackEffect.TransferAction)action;

                // The marker is parented to the action transform's parent at local origin, and
                // LockBlockPosition keeps it tied to act.Transform.
                var obj = (GameObject)GameObject.Instantiate(handler.EffectHandler.DamagePrefab);
                obj.transform.parent = act.Transform.parent;
                obj.transform.localPosition = new Vector3(0f, 0f, 0f);

                obj.AddComponent<LockBlockPosition>().LockedTo = act.Transform;

                // Destroying the marker on despawn ties its lifetime to the transfer it labels.
                act.OnPreDespawn += () =>
                {
                    GameObject.Destroy(obj);
                };
            }

            // Kept so Update can poll the same DelayHandler without searching the scene again.
            m_bufferedDelayHandler = GameObject.Find("Game").GetComponentInChildren<FishBubbleAttackEffect>().DelayHandler;
        }

        public override void Update(TutorialBaseHook handler)
        {
            base.Update(handler);

            // The state advances only once CurrentActions is empty, meaning every attack transfer
            // has finished.
            if (m_bufferedDelayHandler.CurrentActions.Count != 0)
                return;

            handler.CurrentState = new EnemyDoesDamageState();

            TutorialUIHandler.Instance.Get(script =>
                {
                    script.UnShow();
                });
        }
    }
		
		
		
		
		
		
		
		
		
    class EnemyDoesDamageState : State
    {
        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
                {
                    script.Show(Resources.Load("GameMain/Tutorial/Tooltips/ShowDamageOnAvatar_Tooltip") as GameObject);
                });
				
				
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 0.4f;

            // Only the avatar-damage event moves this state on; the slowed time stays in effect
            // until then.
            CombatHandler.Instance.Events.DamageReceivedByAvatarEvent += damageReceivedByAvatarEvent;
        }

        private void damageReceivedByAvatarEvent(int pointsOfDamage, CombatHandler.DamageType damageType, Avatar avatar)
        {
            // Unsubscribing first means only the first damage event starts the 2.0 wait.
            CombatHandler.Instance.Events.DamageReceivedByAvatarEvent -= damageReceivedByAvatarEvent;
			
            // After the wait, damageGotten calls longChainPrepare, which installs
            // SecondChainState, hides the tooltip and restores normal time.
            Handler.CurrentState = new WaitState(2.0f, damageGotten);
        }

        private void damageGotten()
        {
            longChainPrepare();
        }
		
        private void longChainPrepare()
        {
            Handler.CurrentState = new SecondChainState();
				
            TutorialUIHandler.Instance.Get(script =>
                {
                    script.UnShow();
                });
				
            CoreGameplay.Instance.CustomTime.Logic.TimeScale = 1f;

        }

    }
		
    class SecondChainState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
                {
                    script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FirstLongerChain_Tooltip") as GameObject);
                });
				
            // Unlocks the selection that FishFlyState locked, so the forced chain can be drawn.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = false;

            // Six cells ending at {6,3}, the cell ShowComboblockState later forces on its own.
            var it = new[]{new[]{1,1},new[]{2,1}, new[]{3,1}, new[]{4,2}, new[]{5,2}, new[]{6,3} };

            MaingameForceChain.Use(it, chainMade);

            m_highlight = TutorialHighlightOnlyChain.Show(it);

            Handler.EffectHandler.SwipeFingerAnimation(it);
        }
				
        private void chainMade()
        {
            // Selection is locked through the 3.0 wait, so no extra moves happen before the combo
            // prompt.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

				
            Handler.EffectHandler.StopSwipe();

            m_highlight.UnShow();

            TutorialUIHandler.Instance.Get(script =>
                {
                    script.UnShow();
                });

				
            Handler.CurrentState = new WaitState(3.0f, () =>
                {
                    Handler.CurrentState = new ShowComboblockState();
                });

				
        }

    }
		
    class ShowComboblockState : State
    {
        private TutorialHighlightOnlyChain m_highlight;

        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            TutorialUIHandler.Instance.Get(script =>
                {
                    script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FirstComboblock_Tooltip") as GameObject);
                });
				
            CoreGameplay.Instance.Logic.BlockSelection.Lock = false;

            // A single cell, the end cell of the previous six-cell chain.
            var it = new[]{ new[]{6,3} };

            MaingameForceChain.Use(it, chainMade);

            m_highlight = TutorialHighlightOnlyChain.Show(it);

            Handler.EffectHandler.SwipeFingerAnimation(it);
        }

        private void chainMade()
        {

            Handler.EffectHandler.StopSwipe();

            m_highlight.UnShow();

            TutorialUIHandler.Instance.Get(script =>
                {
                    script.UnShow();
                });

            // Selection stays locked through the 4.0 wait and the after-combo tooltip.
            CoreGameplay.Instance.Logic.BlockSelection.Lock = true;

            Handler.CurrentState = new WaitState(4.0f, () =>
                {
                    TutorialUIHandler.Instance.Get(script =>
                        {
                            script.Show(Resources.Load("GameMain/Tutorial/Tooltips/AfterComboblock_Tooltip") as GameObject);
                        });

                    // The tap hides the after-combo tooltip and shows the finish tooltip. After a
                    // further 2.0 wait, selection and hints return, and the following tap hides
                    // the finish tooltip.
                    CoreGameplay.Instance.Input.WaitforNextTab(() =>
                        {
                            TutorialUIHandler.Instance.Get(script =>
                                {
                                    script.UnShow();
                                });
							
                            TutorialUIHandler.Instance.Get(script =>
                                {
                                    script.Show(Resources.Load("GameMain/Tutorial/Tooltips/FinishGame_Tooltip") as GameObject);
                                });

                            Handler.CurrentState = new WaitState(2.0f, () =>
                                {
                                    CoreGameplay.Instance.Logic.BlockSelection.Lock = false;

                                    HintSystemEffect.Enabled = true;

                                    CoreGameplay.Instance.Input.WaitforNextTab(() =>
                                        {
                                            TutorialUIHandler.Instance.Get(script =>
                                                {
                                                    script.UnShow();
                                                });
                                        });
                                });
                        });
                });
        }
    }
		



    class SplashTimeState : State
    {
        public override void Apply(TutorialBaseHook handler)
        {
            base.Apply(handler);

            GameStateHandler.Instance.Events.OnJustBeforeSplashtime += onJustBeforeSplashtime;
        }

        private void onJustBeforeSplashtime()
        {
            // Replaces the current state with a PopUpState; unsubscribing from the splash event is
            // deferred to the popup's completion callback.
            Handler.CurrentState = new PopUpState("*explain splashtime*", () =>
            {
                GameStateHandler.Instance.Events.OnJustBeforeSplashtime -= onJustBeforeSplashtime;
            });
        }
    }
}
