// The menu scenes and prefabs as the engine's scene files would give them: the objects with the
// game's components and their serialized fields set. Art stays blank.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class MenuScenes
{
	// World map layout: level i (from 1) sits at column (i-1)%5, row ((i-1)/5)%4 of the screen and
	// (i-1)*LevelSpacingZ along the map; 5 levels make a tile, 4 tiles an area (WorldmapFXController).
	// With the orthographic camera at 1280x720 that puts level i at screen pixel
	// (640 + ((i-1)%5 - 2) * 216, 90 + ((i-1)/5%4) * 180): level 1 at (208, 90), level 2 at (424, 90).
	public const int WorldmapLevels = 40;
	private const float LevelSpacingZ = 8f;

	public static void Register()
	{
		EngineHost.RegisterScene(HP.Scenes.Popup, BuildPopup);
		EngineHost.RegisterScene("MenuTutorial", BuildTutorial);
		EngineHost.RegisterScene(HP.Scenes.SidekickShop, BuildSidekickShop);
		EngineHost.RegisterScene(HP.Scenes.RealMoneyShop, BuildRealmoneyShop);
		foreach (string tooltip in Tooltips)
			EngineHost.RegisterPrefab("MenuTutorial/Tutorial/" + tooltip, () => BuildTooltip(tooltip));
		EngineHost.RegisterPrefab("MenuTutorial/Tutorial/Tutorial_Pointer", BuildPointer);
		RegisterWaiting();
	}

	#region Helpers

	private static GameObject Go(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	private static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	private static void Set(object target, string field, object value)
	{
		EngineHost.SetPrivateField(target, field, value);
	}

	private static UILabel Label(string name, GameObject parent)
	{
		return Add<UILabel>(name, parent);
	}

	private static UIButton Button(string name, GameObject parent, EventDelegate.Callback click = null)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.gameObject.AddComponent<BoxCollider>();
		Label("Label", button.gameObject);
		if (click != null)
			button.onClick.Add(new EventDelegate(click));
		return button;
	}

	private static UISprite Sprite(string name, GameObject parent)
	{
		return Add<UISprite>(name, parent);
	}

	private static UIOpenAdditiveUIButton OpenButton(string name, GameObject parent, string scene)
	{
		UIOpenAdditiveUIButton open = Button(name, parent).gameObject.AddComponent<UIOpenAdditiveUIButton>();
		Set(open, "m_sceneName", scene);
		return open;
	}

	private static void Notify(Component element, TutorialUIHandler.UIElement key)
	{
		element.gameObject.AddComponent<TutorialUIElementNotifier>().Element = key;
	}

	/// <summary>
	/// The bar with the player's soft currency that coin animations fly to.
	/// </summary>
	private static void TopBar(GameObject parent)
	{
		UIMainUINotifier bar = Add<UIMainUINotifier>("TopBar", parent);
		Set(bar, "inputBlocker", Go("InputBlocker", bar.gameObject));
		Label("SoftCurrency", bar.gameObject).gameObject.tag = "SoftCurrency";
	}

	/// <summary>
	/// The root of an additive UI scene: its script and the root panel, hidden until opened.
	/// </summary>
	private static T AdditiveRoot<T>(string name, bool returning, bool overlay, out GameObject panel) where T : AdditiveUI
	{
		T ui = Go(name).AddComponent<T>();
		UIPanel rootPanel = Add<UIPanel>(name + "Panel", ui.gameObject);
		Set(ui, "m_rootPanel", rootPanel);
		Set(ui, "m_bReturningPanel", returning);
		Set(ui, "m_bIsOverlay", overlay);
		rootPanel.gameObject.SetActive(false);
		panel = rootPanel.gameObject;
		return ui;
	}

	#endregion

	#region MenuPopup

	private static void BuildPopup()
	{
		GameObject panel;
		UIPopup popup = AdditiveRoot<UIPopup>("Popup", false, true, out panel);
		Set(popup, "m_labelTitle", Label("Title", panel));
		Set(popup, "m_labelText", Label("Text", panel));
		Set(popup, "m_labelPrice", Label("Price", panel));
		Set(popup, "m_spriteIcon", Sprite("Icon", panel));
		UIButton confirm = Button("ButtonConfirm", panel);
		Set(popup, "m_buttonConfirm", confirm);
		Set(popup, "m_labelButton", confirm.transform.Find("Label").GetComponent<UILabel>());
		Set(popup, "m_buttonCancel", Button("ButtonCancel", panel));
		GameObject equip = Go("SidekickEquip", panel);
		BuildSidekickEquip(equip);
		Set(popup, "m_contents", new GameObject[] { Go("BuySidekick", panel), equip, Go("ItemOffer", panel) });
	}

	#endregion

	#region MenuTutorial

	private static readonly string[] Tooltips =
	{
		"FLExplain_Tooltip", "FreeSidekick_Tooltip", "FriendList_Tooltip", "FriendSidekickActivate_Tooltip",
		"FriendSidekickHelp_Tooltip", "FriendSidekickOpen_Tooltip", "SidekickBuy_Tooltip", "SidekickOpen_Tooltip"
	};

	private static void BuildTutorial()
	{
		GameObject root = Go("TutorialUI");
		TutorialUIHandler handler = root.AddComponent<TutorialUIHandler>();
		GameObject tooltip = Go("Tooltip", Go("TooltipAnchor", root));
		Animation animation = tooltip.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { length = 0.3f }, "TooltipAnimationFadeIn");
		animation.AddClip(new AnimationClip { length = 0.3f }, "TooltipAnimationFadeOut");
		handler.TutorialTooltip = tooltip;
		GameObject blocker = Go("InputBlocker", root);
		blocker.SetActive(false);
		Set(handler, "InputBlocker", blocker);
	}

	/// <summary>
	/// A tooltip; its label shows the tooltip's name in place of its art.
	/// </summary>
	private static GameObject BuildTooltip(string name)
	{
		GameObject tooltip = Go(name);
		Label("Text", tooltip).text = name;
		return tooltip;
	}

	private static GameObject BuildPointer()
	{
		GameObject pointer = Go("Tutorial_Pointer");
		pointer.AddComponent<TutorialPointer>();
		return pointer;
	}

	#endregion

	#region Shops

	private static void BuildSidekickShop()
	{
		GameObject panel;
		UISidekickShop shop = AdditiveRoot<UISidekickShop>("SidekickShop", true, false, out panel);
		TutorialUIElementNotifier opened = panel.AddComponent<TutorialUIElementNotifier>();
		opened.Element = TutorialUIHandler.UIElement.SidekickSelectArea;
		opened.SendsEvent = true;
		opened.Event = TutorialUIHandler.UIEvent.SidekickShopOpen;
		GameObject sidekicks = Go("Sidekicks", panel);
		sidekicks.SetActive(false);
		Set(shop, "sidekicksContainer", sidekicks);
		Button("ButtonClose", panel, shop.CloseThis);
	}

	private static void BuildRealmoneyShop()
	{
		GameObject panel;
		UIRealmoneyShop shop = AdditiveRoot<UIRealmoneyShop>("RealmoneyShop", true, false, out panel);
		Button("ButtonClose", panel, shop.CloseThis);
	}

	#endregion

	// Implemented in MenuScenes.Waiting.cs, left out of the build while its components wait in src.
	static partial void RegisterWaiting();

	static partial void BuildSidekickEquip(GameObject equip);
}
