using UnityEngine;

/// <summary>
/// The popup content that shows the sidekick handed over in Sidekick before the popup opens.
/// </summary>
public class UIPopupSidekickEquip : MonoBehaviour
{
	public static SidekickClientHandler.Sidekick Sidekick { get; set; }

	[SerializeField]
	private UILabel m_labelName;
	[SerializeField]
	private UISprite m_spriteSidekick;
	[SerializeField]
	private UISprite m_spriteBackground;

	private void OnEnable()
	{
		if (Sidekick == null)
			return;
		m_labelName.text = Sidekick.Name;
		m_spriteSidekick.spriteName = Sidekick.SpriteName;
		m_spriteBackground.spriteName = Sidekick.BackgroundSpriteName;
	}
}
