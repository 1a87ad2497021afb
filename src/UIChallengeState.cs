/*
 * Base for challenge-status widgets: on enable it subscribes to sync-completed notifications,
 * reads the current challenge and has the subclass redraw its icon. Each later sync repeats that
 * read and redraw, and disabling unsubscribes.
 */
using UnityEngine;
using Priberen;

public abstract class UIChallengeState : MonoBehaviour
{
	[SerializeField]
	protected UISlider slider = null;
	[SerializeField]
	protected UILabel label = null;
	[SerializeField]
	protected UISprite icon = null;

	protected Challenge currentChallenge = null;

    /// <summary>
    /// True once Init has read a non-null current challenge; subclasses can override it.
    /// </summary>
    public virtual bool IsDone { get { return currentChallenge != null; } }


	protected virtual void OnEnable() {
		NotificationCenter.AddListener(OnSyncCompleted, NotificationType.SyncCompleted);
		Init();
	}
	
	protected virtual void OnDisable() {
		NotificationCenter.RemoveListener(OnSyncCompleted, NotificationType.SyncCompleted);
	}
	
	protected virtual void Init() {
		currentChallenge = ClientHandler.Instance.Challenge.CurrentChallenge;
		UpdateIcon();
	}
	
	protected virtual void OnSyncCompleted(Notification note) {
		Init();
	}
	
	protected abstract void UpdateIcon();
}
