/*
 * A tutorial that, once level 8 is unlocked and the player is idle on the main menu, guides them
 * to the friends button and then the friends panel, and ends with an explanation that a click
 * closes. Control passes through a chain of states: WaitState, WaitToShowState, ExplainFriendList,
 * then ExplainState. Each of these states replaces itself through the shared state manager. The
 * middle two states subscribe to TutorialUIHandler's element notifications and unsubscribe before
 * moving on. Input is locked to one element at a time and unlocked before each hand-off.
 */
using System;
using Galvomex;
using UnityEngine;

public class FriendlistTutorialHook : MetaTutorialBaseHook, MetaTutorialBaseHook.ISituational
{
	/// <summary>
	/// WaitState uses this key to solve the tutorial, and GetTutorialKey returns the same literal,
	/// so the two must stay equal.
	/// </summary>
	public const string Key = "Metagame_Friendlist_Tutorial";

	public FriendlistTutorialHook()
	{
	}

	protected override void OnPrepare(params object[] args)
	{
		// The first state is set only after TutorialUIHandler hands over its script through the
		// Get callback.
		TutorialUIHandler.Instance.Get(delegate(TutorialUIHandler script)
		{
			StateManager.SetState(new FriendlistTutorialHook.WaitState(), this);
		});
	}

	protected override bool CanApply()
	{
		// A highest unlocked level of 7 gives false, and 8 or more gives true.
		return ClientHandler.Instance.CurrentSavegame.HighestUnlockedLevel >= 8;
	}

	protected override string GetTutorialKey()
	{
		return "Metagame_Friendlist_Tutorial";
	}

	public override MetaTutorialBaseHook.StartBehaviour GetStartBehaviour()
	{
		return MetaTutorialBaseHook.StartBehaviour.OnSceneLoad;
	}

	public void OnReplace()
	{
	}

	public int GetPriority()
	{
		return 0;
	}

	private class WaitState : MetaTutorialStateManager.State
	{
		/// <summary>
		/// Holds the last time the menu was not idle, starting at construction time.
		/// </summary>
		private float m_reset = Time.time;

		public WaitState()
		{
		}

		public override void Update()
		{
			base.Update();
			// If the player opens the friends menu on their own, the tutorial is solved with
			// nothing shown.
			if (AdditiveUI.IsUIOpen("MenuFriends"))
			{
				HPTutorialFramework.Instance.Solve(Key, null);
				this.Handler.SetState(null, this.Basis);
				return;
			}
			// Any open UI, a missing main menu, the shop or a scrolling world map restarts the
			// idle timer.
			if (AdditiveUI.GetAllOpenUIs().Count > 0)
			{
				this.m_reset = Time.time;
				return;
			}
			if (!LoadSceneHelper.Instance.LoadedScenes.Contains("MenuMain"))
			{
				this.m_reset = Time.time;
				return;
			}
			if (AdditiveUI.IsUIOpen("MenuShop"))
			{
				this.m_reset = Time.time;
				return;
			}
			if (WorldmapScroller.Instance.CurrentlyScrolling)
			{
				this.m_reset = Time.time;
				return;
			}
			// This needs 2 uninterrupted seconds: with a reset at 10.0, a time of 11.5 keeps
			// waiting and a time of 12.0 moves on.
			if (this.m_reset + 2f > Time.time)
			{
				return;
			}
			this.Basis.StateManager.SetState(new FriendlistTutorialHook.WaitToShowState(), this.Basis);
		}
	}

	private class WaitToShowState : MetaTutorialStateManager.State
	{
		public WaitToShowState()
		{
		}

		public override void Apply()
		{
			base.Apply();
			// The handler subscribes before the lookup so a button that registers later still
			// triggers it, and a button that already exists is handled at once.
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies += new Action<TutorialUIHandler.UIElement, GameObject>(this.onNewUIElementNotifies);
			GameObject uIElement = TutorialUIHandler.Instance.Script.GetUIElement(TutorialUIHandler.UIElement.FriendsButton, false);
			if (uIElement != null)
			{
				this.onNewUIElementNotifies(TutorialUIHandler.UIElement.FriendsButton, uIElement);
			}
		}

		private void onNewUIElementNotifies(TutorialUIHandler.UIElement element, GameObject go)
		{
			if (element != TutorialUIHandler.UIElement.FriendsButton)
			{
				return;
			}
			// The handler unsubscribes first so that a second notification cannot switch state
			// twice, and then only the friends button accepts input.
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies -= new Action<TutorialUIHandler.UIElement, GameObject>(this.onNewUIElementNotifies);
			TutorialUIHandler.Instance.Script.LockInput(new GameObject[]
			{
				go
			});
			this.Handler.SetState(new FriendlistTutorialHook.ExplainFriendList(), this.Basis);
		}

		public override void Abort()
		{
			// This removes the subscription so that an aborted state is not called back.
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies -= new Action<TutorialUIHandler.UIElement, GameObject>(this.onNewUIElementNotifies);
		}
	}

	private class ExplainFriendList : MetaTutorialStateManager.State
	{
		public ExplainFriendList()
		{
		}

		public override void Apply()
		{
			base.Apply();
			this.Basis.ShowTooltip("MenuTutorial/Tutorial/FriendList_Tooltip");
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies += new Action<TutorialUIHandler.UIElement, GameObject>(this.onNewUIElementNotifies);
		}

		private void onNewUIElementNotifies(TutorialUIHandler.UIElement arg1, GameObject arg2)
		{
			// Notifications for other elements are ignored, and the subscription stays until
			// FriendsPanel arrives.
			if (arg1 != TutorialUIHandler.UIElement.FriendsPanel)
			{
				return;
			}
			TutorialUIHandler.Instance.Script.OnNewUIElementNotifies -= new Action<TutorialUIHandler.UIElement, GameObject>(this.onNewUIElementNotifies);
			TutorialUIHandler.Instance.Script.UnlockInput();
			this.Basis.UnshowTooltip();
			this.Handler.SetState(new FriendlistTutorialHook.ExplainState(), this.Basis);
		}

		public override void Abort()
		{
			base.Abort();
			this.Basis.UnshowTooltip();
		}
	}

	internal class ExplainState : MetaTutorialStateManager.State
	{
		private readonly string m_tooltip;

		/// <summary>
		/// The count starts at 1, and Apply adds one if the mouse went down in the same frame. A
		/// press during Apply gives 2, its release gives 1 and the next release gives 0, which
		/// finishes the tutorial.
		/// </summary>
		private int m_clicks = 1;

		public ExplainState(string tooltip = "MenuTutorial/Tutorial/FLExplain_Tooltip")
		{
			this.m_tooltip = tooltip;
		}

		public override void Apply()
		{
			base.Apply();
			this.Basis.ShowTooltip(this.m_tooltip);
			TutorialUIHandler.Instance.Script.LockInput(new GameObject[0]);
			if (Input.GetMouseButtonDown(0))
			{
				this.m_clicks++;
			}
		}

		public override void Update()
		{
			base.Update();
			if (Input.GetMouseButtonUp(0))
			{
				this.m_clicks--;
				if (this.m_clicks > 0)
				{
					return;
				}
				TutorialUIHandler.Instance.Script.UnlockInput();
				this.Basis.UnshowTooltip();
				// A plain base state replaces this one before the tutorial is solved and reported
				// finished.
				this.Handler.SetState(new MetaTutorialStateManager.State(), this.Basis);
				this.Basis.Solve();
				this.Handler.Finished(this.Basis);
			}
		}
	}
}
