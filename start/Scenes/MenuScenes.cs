// The menu scenes and prefabs as the engine's scene files would give them: the objects with the
// game's components and their serialized fields set. Art stays blank.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Register hands the host one builder per scene name and one factory per prefab path. Each builder
/// creates plain objects, adds the game's components and fills their serialized fields, with
/// private ones set by name through Set. Additive UI scenes start from AdditiveRoot, and their
/// content goes under its inactive root panel.
/// </summary>
public static class MenuScenes
{
	// World map layout: level i (from 1) sits at column (i-1)%5, row ((i-1)/5)%4 of the screen and
	// (i-1)*LevelSpacingZ along the map; 5 levels make a tile, 4 tiles an area (WorldmapFXController).
	// With the orthographic camera (size 5) at 1280x720 that puts level i at screen pixel
	// (640 + ((i-1)%5 - 2) * 216, 90 + ((i-1)/5%4) * 180): level 1 at (208, 90), level 2 at (424, 90).
	public const int WorldmapLevels = 40;
	// The messages the reward popup shows: those with a reward (a level-up waits for its free sidekick, a gift request for its answer).
	private const MessageInbox.MessageType RewardMessages = MessageInbox.MessageType.Gift | MessageInbox.MessageType.Challenge | MessageInbox.MessageType.Tournament | MessageInbox.MessageType.Other;
	/// <summary>
	/// Five levels a tile at 8 units each make a tile 40 units deep along z, which is the tile
	/// length WorldmapTileManager divides the camera's z by; level 6 at z 40 therefore lies in tile
	/// index 1.
	/// </summary>
	private const float LevelSpacingZ = 8f;

	public static void Register()
	{
		EngineHost.RegisterScene(HP.Scenes.Popup, BuildPopup);
		EngineHost.RegisterScene("MenuTutorial", BuildTutorial);
		EngineHost.RegisterScene(HP.Scenes.SidekickShop, BuildSidekickShop);
		EngineHost.RegisterScene(HP.Scenes.RealMoneyShop, BuildRealmoneyShop);
		// Each tooltip registers its own factory under "MenuTutorial/Tutorial/", such as
		// "MenuTutorial/Tutorial/FLExplain_Tooltip", and the factory builds a label carrying that
		// name.
		foreach (string tooltip in Tooltips)
			EngineHost.RegisterPrefab("MenuTutorial/Tutorial/" + tooltip, () => BuildTooltip(tooltip));
		EngineHost.RegisterPrefab("MenuTutorial/Tutorial/Tutorial_Pointer", BuildPointer);
		EngineHost.RegisterScene("MenuWelcome", BuildWelcome);
		// This is the scene Program.Boot loads first on a device with an expansion-file folder; it
		// holds only the OBB downloader.
		EngineHost.RegisterScene(Scenes.Obb, () => Go("ObbDownloader").AddComponent<AndroidObbDownloader>());
		EngineHost.RegisterScene(HP.Scenes.WorldMap, BuildWorldmap);
		EngineHost.RegisterScene(HP.Scenes.Shop, BuildShop);
		EngineHost.RegisterScene(HP.Scenes.GameUI, BuildGameUI);
		EngineHost.RegisterScene(HP.Scenes.Pause, BuildPause);
		EngineHost.RegisterScene("GameDebrief", BuildDebrief);
		EngineHost.RegisterScene(HP.Scenes.PopupReward, BuildRewardPopup);
		EngineHost.RegisterScene(HP.Scenes.PopupSidekickUnlock, BuildSidekickUnlock);
		EngineHost.RegisterScene(HP.Scenes.PopupAreaUnlock, BuildAreaUnlock);
		EngineHost.RegisterScene(HP.Scenes.Friendlist, BuildFriends);
		EngineHost.RegisterScene(HP.Scenes.Options, BuildOptions);
		EngineHost.RegisterScene(HP.Scenes.MenuPlayenergy, BuildPlayEnergy);
		EngineHost.RegisterScene(HP.Scenes.Error, BuildError);
		// The own avatar and the friends' avatars share one builder and differ only in the
		// object's name.
		EngineHost.RegisterPrefab("MenuWorldmap/WorldmapAvatar", () => BuildWorldmapFriend("WorldmapAvatar"));
		EngineHost.RegisterPrefab("MenuWorldmap/WorldmapFriend", () => BuildWorldmapFriend("WorldmapFriend"));
		EngineHost.RegisterPrefab("MenuWorldmap/SidekickCage", BuildSidekickCage);
		EngineHost.RegisterPrefab("MenuWorldmap/FX/FX_Worldmap_LevelUnlock", () => Go("FX_Worldmap_LevelUnlock"));
	}

	#region Helpers

	/// <summary>
	/// Without a parent the object stays at the scene root.
	/// </summary>
	private static GameObject Go(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Unlike GameMainScenes.Add, this always creates a new child named after the component's role.
	/// </summary>
	private static T Add<T>(string name, GameObject parent) where T : Component
	{
		return Go(name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Private serialized fields are filled by their field names through
	/// EngineHost.SetPrivateField.
	/// </summary>
	private static void Set(object target, string field, object value)
	{
		EngineHost.SetPrivateField(target, field, value);
	}

	private static UILabel Label(string name, GameObject parent)
	{
		return Add<UILabel>(name, parent);
	}

	/// <summary>
	/// Every button gets a collider and a child "Label"; builders later reach that label with
	/// transform.Find("Label"), as the popup, debrief and sidekick buy button do.
	/// </summary>
	private static UIButton Button(string name, GameObject parent, EventDelegate.Callback click = null)
	{
		UIButton button = Add<UIButton>(name, parent);
		button.gameObject.AddComponent<BoxCollider>();
		Label("Label", button.gameObject);
		// Without a callback the button only carries the label, and its owner wires it up through
		// the field it is stored in.
		if (click != null)
			button.onClick.Add(new EventDelegate(click));
		return button;
	}

	private static UISprite Sprite(string name, GameObject parent)
	{
		return Add<UISprite>(name, parent);
	}

	/// <summary>
	/// The button opens the scene named in m_sceneName; the callers pass HP.Scenes names that
	/// Register binds to builders.
	/// </summary>
	private static UIOpenAdditiveUIButton OpenButton(string name, GameObject parent, string scene)
	{
		UIOpenAdditiveUIButton open = Button(name, parent).gameObject.AddComponent<UIOpenAdditiveUIButton>();
		Set(open, "m_sceneName", scene);
		return open;
	}

	/// <summary>
	/// Tags the object as a tutorial UI element so the tutorial can point at it.
	/// </summary>
	private static void Notify(Component element, TutorialUIHandler.UIElement key)
	{
		element.gameObject.AddComponent<TutorialUIElementNotifier>().Element = key;
	}

	/// <summary>
	/// The bar with the player's soft currency that coin animations fly to.
	/// </summary>
	private static void TopBar(GameObject parent)
	{
		// The input blocker is a child of the bar, stored in the bar's private field.
		UIMainUINotifier bar = Add<UIMainUINotifier>("TopBar", parent);
		Set(bar, "inputBlocker", Go("InputBlocker", bar.gameObject));
		Label("SoftCurrency", bar.gameObject).gameObject.tag = "SoftCurrency";
	}

	/// <summary>
	/// The root of an additive UI scene: its script and the root panel, hidden until opened.
	/// </summary>
	private static T AdditiveRoot<T>(string name, bool returning, bool overlay, out GameObject panel) where T : AdditiveUI
	{
		// returning and overlay end up in the private flags m_bReturningPanel and m_bIsOverlay;
		// popups pass (false, true), shops, friends and options pass (true, false), and the
		// debrief passes (false, false).
		T ui = Go(name).AddComponent<T>();
		UIPanel rootPanel = Add<UIPanel>(name + "Panel", ui.gameObject);
		Set(ui, "m_rootPanel", rootPanel);
		Set(ui, "m_bReturningPanel", returning);
		Set(ui, "m_bIsOverlay", overlay);
		// Everything a builder puts under this panel stays inactive in the hierarchy until the
		// panel is shown, so Commands' click and show, which take only active objects, cannot
		// reach it before then.
		rootPanel.gameObject.SetActive(false);
		panel = rootPanel.gameObject;
		return ui;
	}

	#endregion

	#region MenuPopup

	private static void BuildPopup()
	{
		GameObject panel;
		// A shared popup: one confirm and one cancel button, with three alternative content
		// objects.
		UIPopup popup = AdditiveRoot<UIPopup>("Popup", false, true, out panel);
		Set(popup, "m_labelTitle", Label("Title", panel));
		Set(popup, "m_labelText", Label("Text", panel));
		Set(popup, "m_labelPrice", Label("Price", panel));
		Set(popup, "m_spriteIcon", Sprite("Icon", panel));
		UIButton confirm = Button("ButtonConfirm", panel);
		Set(popup, "m_buttonConfirm", confirm);
		// The confirm button's text is its own child "Label", created by Button.
		Set(popup, "m_labelButton", confirm.transform.Find("Label").GetComponent<UILabel>());
		Set(popup, "m_buttonCancel", Button("ButtonCancel", panel));
		GameObject equip = Go("SidekickEquip", panel);
		UIPopupSidekickEquip equipContent = equip.AddComponent<UIPopupSidekickEquip>();
		Set(equipContent, "m_labelName", Label("Name", equip));
		Set(equipContent, "m_spriteSidekick", Sprite("Sidekick", equip));
		Set(equipContent, "m_spriteBackground", Sprite("Background", equip));
		// The contents are kept in this order: buying a sidekick, equipping one, and the item
		// offer.
		Set(popup, "m_contents", new GameObject[] { Go("BuySidekick", panel), equip, Go("ItemOffer", panel) });
	}

	#endregion

	#region MenuTutorial

	/// <summary>
	/// Each name becomes a prefab under MenuTutorial/Tutorial/ in Register.
	/// </summary>
	private static readonly string[] Tooltips =
	{
		"FLExplain_Tooltip", "FreeSidekick_Tooltip", "FriendList_Tooltip", "FriendSidekickActivate_Tooltip",
		"FriendSidekickHelp_Tooltip", "FriendSidekickOpen_Tooltip", "SidekickBuy_Tooltip", "SidekickOpen_Tooltip",
		"Challenge_Tooltip"
	};

	private static void BuildTutorial()
	{
		GameObject root = Go("TutorialUI");
		TutorialUIHandler handler = root.AddComponent<TutorialUIHandler>();
		// The tooltip sits under a TooltipAnchor and carries 0.3-second fade-in and fade-out
		// clips.
		GameObject tooltip = Go("Tooltip", Go("TooltipAnchor", root));
		Animation animation = tooltip.AddComponent<Animation>();
		animation.AddClip(new AnimationClip { length = 0.3f }, "TooltipAnimationFadeIn");
		animation.AddClip(new AnimationClip { length = 0.3f }, "TooltipAnimationFadeOut");
		handler.TutorialTooltip = tooltip;
		GameObject blocker = Go("InputBlocker", root);
		// The tutorial's input blocker starts inactive.
		blocker.SetActive(false);
		Set(handler, "InputBlocker", blocker);
	}

	/// <summary>
	/// A tooltip; its label shows the tooltip's name in place of its art.
	/// </summary>
	private static GameObject BuildTooltip(string name)
	{
		// The label shows the tooltip's name, so a show lists which tooltip is on screen.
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

	/// <summary>
	/// The shop's content lives in an inactive "Sidekicks" container, which the shop holds in
	/// sidekicksContainer.
	/// </summary>
	private static void BuildSidekickShop()
	{
		GameObject panel;
		UISidekickShop shop = AdditiveRoot<UISidekickShop>("SidekickShop", true, false, out panel);
		GameObject sidekicks = Go("Sidekicks", panel);
		sidekicks.SetActive(false);
		Set(shop, "sidekicksContainer", sidekicks);
		BuildSidekickShopContent(sidekicks);
		// the select area, shown with the sidekicks once the shop has its data (after the buy button)
		TutorialUIElementNotifier opened = Go("SelectArea", sidekicks).AddComponent<TutorialUIElementNotifier>();
		opened.Element = TutorialUIHandler.UIElement.SidekickSelectArea;
		opened.SendsEvent = true;
		opened.Event = TutorialUIHandler.UIEvent.SidekickShopOpen;
		// Closes through the shop's own CloseThis; several scenes have a ButtonClose, and
		// Commands' click takes the last active one of that name.
		Button("ButtonClose", panel, shop.CloseThis);
	}

	private static void BuildRealmoneyShop()
	{
		GameObject panel;
		UIRealmoneyShop shop = AdditiveRoot<UIRealmoneyShop>("RealmoneyShop", true, false, out panel);
		Set(shop, "m_grid", Add<UIGrid>("Products", panel));
		// The shop keeps the prefab's UIRealmoneyShopItem component, not the object, as its item
		// template.
		Set(shop, "m_itemPrefab", EngineHost.CreatePrefab(() =>
		{
			GameObject go = Go("Product");
			UIRealmoneyShopItem item = go.AddComponent<UIRealmoneyShopItem>();
			Set(item, "m_textureIcon", Add<UITexture>("Icon", go));
			Set(item, "m_labelAmount", Label("Amount", go));
			Set(item, "m_labelDiscount", Label("Discount", Go("Banner", go)));
			Set(item, "m_labelPrice", Label("Price", go));
			Set(item, "m_buttonBuy", Button("ButtonBuy", go));
			Set(item, "m_spriteBackground", Sprite("Background", go));
			return go;
		}).GetComponent<UIRealmoneyShopItem>());
		Button("ButtonClose", panel, shop.CloseThis);
	}

	#endregion

	#region MenuWelcome

	/// <summary>
	/// The welcome scene also brings up the PMF framework object.
	/// </summary>
	private static void BuildWelcome()
	{
		Go("PMF").AddComponent<Priberen.MobileFramework.PMF>();
		GameObject welcome = Go("Welcome");
		// Online requests are used unless the program was started with --offline-cache.
		Set(welcome.AddComponent<OnlineRequestSwitch>(), "useOnlineRequest", !Scenes.OfflineCache);
		welcome.AddComponent<smpGetSavedVolumes>();
		welcome.AddComponent<WaitForLogIn>();
		TutorialLevelStarter starter = welcome.AddComponent<TutorialLevelStarter>();
		UIWelcomeCheckFacebookLogin facebook = welcome.AddComponent<UIWelcomeCheckFacebookLogin>();
		GameObject container = Go("FacebookLogin", welcome);
		Set(facebook, "m_goContainer", container);
		Set(facebook, "m_buttonConnect", Button("ButtonConnect", container));
		// The Facebook check starts levels through the TutorialLevelStarter on the same object.
		facebook.LevelStarter = starter;
	}

	#endregion

	#region MenuMain

	private static void BuildWorldmap()
	{
		GameObject ui = Go("MainUI");
		ui.AddComponent<MainUI>();
		ui.AddComponent<UIBackButtonFunctionality>();
		UICheckMessageReward messages = ui.AddComponent<UICheckMessageReward>();
		// The world map checks for reward messages with the same flags as the debrief.
		Set(messages, "m_messageFlags", RewardMessages);
		GameObject hud = Add<UIPanel>("HUD", ui).gameObject;
		UIMainHandler mainHandler = ui.AddComponent<UIMainHandler>();
		// The main handler manages one panel, the HUD, and one UI camera on the same object.
		Set(mainHandler, "m_panels", new GameObject[] { hud });
		Set(mainHandler, "m_cameras", new UICamera[] { ui.AddComponent<UICamera>() });
		TopBar(ui);
		UIPlayEnergy energy = Add<UIPlayEnergy>("PlayEnergy", hud);
		Set(energy, "m_label", energy.gameObject.AddComponent<UILabel>());
		// The sidekick shop and friends buttons are also tutorial elements; the options and real
		// money shop buttons are not.
		Notify(OpenButton("ButtonSidekickShop", hud, HP.Scenes.SidekickShop), TutorialUIHandler.UIElement.SidekickShopButton);
		Notify(OpenButton("ButtonFriends", hud, HP.Scenes.Friendlist), TutorialUIHandler.UIElement.FriendsButton);
		OpenButton("ButtonOptions", hud, HP.Scenes.Options);
		OpenButton("ButtonRealmoneyShop", hud, HP.Scenes.RealMoneyShop);

		// Placed at z -10 with an orthographic size of 5, this camera gives the pixel positions
		// worked out in the layout comment above.
		GameObject camera = Go("WorldmapCamera");
		camera.transform.position = new Vector3(0f, 0f, -10f);
		Camera worldmapCamera = camera.AddComponent<Camera>();
		worldmapCamera.orthographic = true;
		worldmapCamera.orthographicSize = 5f;
		camera.AddComponent<WorldmapCamera>();
		camera.AddComponent<WorldmapScroller>();

		GameObject map = Go("Worldmap");
		// The tile manager picks up the tiles and levels built as children of this object, in
		// area, tile and ID order.
		map.AddComponent<WorldmapTileManager>();
		CurvySpline spline = Add<CurvySpline>("Path", map);
		spline.gameObject.AddComponent<WorldmapPathBuilder>().Spline = spline;
		// Stays null only until i is 0, which at once creates the first tile.
		GameObject tile = null;
		for (int i = 0; i < WorldmapLevels; i++)
		{
			// Every fifth level starts a new tile: i = 25 creates Tile_1_1 with Area 25/20 = 1 and
			// Tile 25/5 % 4 = 1.
			if (i % 5 == 0)
			{
				tile = Go("Tile_" + (i / 20) + "_" + (i / 5 % 4), map);
				WorldmapTile worldmapTile = tile.AddComponent<WorldmapTile>();
				worldmapTile.Area = i / 20;
				worldmapTile.Tile = i / 5 % 4;
				// Each tile carries its own sky settings, with a material using the shader "Sky".
				tile.AddComponent<WorldmapTileFX>().HeroSkyMaterial = new Material(Shader.Find("Sky"));
			}
			// i = 0 gives (-6, -3.75, 0) and i = 6 gives (-3, -1.25, 48): column i % 5 at 3 units
			// apart, row i/5 % 4 at 2.5 units apart, and 8 units per level along z.
			Vector3 position = new Vector3((i % 5 - 2) * 3f, -3.75f + (i / 5 % 4) * 2.5f, i * LevelSpacingZ);
			BuildLevel(i + 1, tile, position);
			// A path point is placed at each level, in level order, under the spline.
			Go("Point" + (i + 1), spline.gameObject).transform.position = position;
		}
		Go("WorldmapFriends").AddComponent<WorldmapFriends>();

		// Sky, clouds and weather.
		WorldmapFXController fx = Go("WorldmapFX").AddComponent<WorldmapFXController>();
		// The sky plane is a child of the FX object and needs a MeshRenderer.
		fx.SkyPlane = Go("SkyPlane", fx.gameObject);
		fx.SkyPlane.AddComponent<MeshRenderer>();
		fx.CloudsController = fx.gameObject.AddComponent<WorldmapCloudsController>();
		fx.CloudsController.SkyPlane = fx.SkyPlane.transform;
		fx.CloudsController.CloudsSettings = new CloudSettings(Color.white, Color.white, Color.white);
		// One cloud prefab, a sprite with a MeshRenderer, made by BuildCloud.
		fx.CloudsController.CloudsPrefabs = new List<GameObject> { EngineHost.CreatePrefab(BuildCloud) };
		fx.ParticleController = fx.gameObject.AddComponent<WorldmapParticleController>();
		fx.SkyObjectsController = fx.gameObject.AddComponent<WorldmapSkyObjectsController>();
		// 40 / 20 gives two sky objects, one per area in area order, children of the sky plane.
		for (int area = 0; area < WorldmapLevels / 20; area++)
			fx.SkyObjectsController.SkyObjects.Add(Go("SkyObject" + area, fx.SkyPlane));
	}

	/// <summary>
	/// The cage prefab registered under "MenuWorldmap/SidekickCage".
	/// </summary>
	private static GameObject BuildSidekickCage()
	{
		GameObject go = Go("SidekickCage");
		WorldMap.Reward reward = go.AddComponent<WorldMap.Reward>();
		Set(reward, "sidekick", Add<tk2dSprite>("Sidekick", go));
		Set(reward, "cage", Go("Cage", go));
		tk2dSprite destroyed = Add<tk2dSprite>("CageDestroyed", go);
		// The destroyed cage and its destroy animation start inactive.
		destroyed.gameObject.SetActive(false);
		Set(reward, "cageDestroyed", destroyed);
		tk2dSpriteAnimator destroyAnimation = Add<tk2dSpriteAnimator>("DestroyAnimation", go);
		destroyAnimation.gameObject.SetActive(false);
		Set(reward, "destroyAnimation", destroyAnimation);
		return go;
	}

	private static GameObject BuildCloud()
	{
		GameObject cloud = Go("Cloud");
		cloud.AddComponent<tk2dSprite>();
		cloud.AddComponent<MeshRenderer>();
		return cloud;
	}

	/// <summary>
	/// Each level goes under its tile, so WorldmapTileManager finds it as a child and sorts it by
	/// ID.
	/// </summary>
	private static void BuildLevel(int id, GameObject tile, Vector3 position)
	{
		GameObject go = Go("Level_" + id, tile);
		go.transform.position = position;
		WorldmapLevel level = go.AddComponent<WorldmapLevel>();
		tk2dSprite sprite = Add<tk2dSprite>("Icon", go);
		sprite.gameObject.AddComponent<MeshRenderer>();
		Set(level, "m_spriteLevel", sprite);
		GameObject starBaseParent = Go("StarBases", go);
		// Three stars under the level itself and three star bases under the "StarBases" parent.
		tk2dSprite[] stars = new tk2dSprite[3];
		GameObject[] starBases = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			stars[i] = Add<tk2dSprite>("Star" + i, go);
			starBases[i] = Go("StarBase" + i, starBaseParent);
		}
		Set(level, "stars", stars);
		Set(level, "starBaseParent", starBaseParent);
		Set(level, "starBases", starBases);
		Set(level, "m_textNumber", Add<tk2dTextMesh>("Number", go));
		Set(level, "numberShadow", Add<tk2dTextMesh>("NumberShadow", go));
		Set(level, "m_rendDebug", Add<MeshRenderer>("Debug", go));
		Set(level, "m_trUnlockAnimationAnchor", Go("UnlockAnchor", go).transform);
		Set(level, "m_trSlotAvatar", Go("SlotAvatar", go).transform);
		// Three slots for friends' avatars next to the avatar's own slot.
		Set(level, "m_arrSlotsFriends", new Transform[] { Go("SlotFriend0", go).transform, Go("SlotFriend1", go).transform, Go("SlotFriend2", go).transform });
		Set(level, "rewardSlot", Go("RewardSlot", go).transform);
	}

	private static GameObject BuildWorldmapFriend(string name)
	{
		GameObject go = Go(name);
		WorldmapFriend friend = go.AddComponent<WorldmapFriend>();
		// The avatar's single MeshRenderer serves both as m_rendAvatar and as the renderer list.
		MeshRenderer avatar = Add<MeshRenderer>("Avatar", go);
		Set(friend, "m_rendAvatar", avatar);
		Set(friend, "m_arrRenderers", new Renderer[] { avatar });
		return go;
	}

	#endregion

	#region MenuShop

	private static void BuildShop()
	{
		GameObject panel;
		UIShop shop = AdditiveRoot<UIShop>("Shop", true, false, out panel);
		// The header, high score and star display show the chosen level.
		UICurrentLevelLabel header = Add<UICurrentLevelLabel>("Header", panel);
		Set(header, "m_label", header.gameObject.AddComponent<UILabel>());
		UIHighScoreLabel highScore = Add<UIHighScoreLabel>("HighScore", panel);
		Set(highScore, "label", Label("HighScoreLabel", highScore.gameObject));
		UIStageStars stars = Add<UIStageStars>("Stars", panel);
		Set(stars, "starBase", Go("StarBase", stars.gameObject));
		Set(stars, "stars", new GameObject[] { Go("Star0", stars.gameObject), Go("Star1", stars.gameObject), Go("Star2", stars.gameObject) });
		// A single tooltip label shared by all four booster slots.
		UILabel tooltip = Label("ItemTooltip", panel);
		// Slots 0 to 3, each with its ID in m_iSlotID and its controls named with the slot number,
		// such as "ButtonBooster2".
		for (int slot = 0; slot < 4; slot++)
		{
			UIShopBooster booster = Add<UIShopBooster>("Booster" + slot, panel);
			Set(booster, "m_iSlotID", slot);
			Set(booster, "m_button", Button("ButtonBooster" + slot, booster.gameObject));
			Set(booster, "m_spriteCheck", Sprite("Check", booster.gameObject));
			UISprite item = Sprite("Item", booster.gameObject);
			// Each item sprite gets its own atlas object under the booster.
			item.atlas = Go("ItemAtlas", booster.gameObject).AddComponent<UIAtlas>();
			Set(booster, "m_spriteItem", item);
			Set(booster, "m_spritePlus", Sprite("Plus", booster.gameObject));
			Set(booster, "m_labelTooltip", tooltip);
			Set(booster, "m_spriteCurrency", Sprite("Currency", booster.gameObject));
			Set(booster, "m_labelCurrency", Label("Price", booster.gameObject));
		}
		// Notify takes any component, so the panel's transform tags the panel.
		Notify(panel.transform, TutorialUIHandler.UIElement.ShopPanel);
		// Starts the level through the shop's Play.
		Notify(Button("ButtonPlay", panel, shop.Play), TutorialUIHandler.UIElement.LevelStartButton);
		Button("ButtonClose", panel, shop.CloseThis);
	}

	#endregion

	#region GameUI and GamePause

	/// <summary>
	/// The in-game HUD. GameMain loads it as the scene "GameUI"; a GameMain built for play from the
	/// world map may call this to hold the HUD itself.
	/// </summary>
	public static void BuildGameUI()
	{
		// The debrief is opened through UIShowDebrief, which gets the game panel.
		GameObject ui = Go("GameUI");
		ui.AddComponent<MainUI>();
		ui.AddComponent<UIBackButtonFunctionality>();
		UIPanel gamePanel = Add<UIPanel>("GamePanel", ui);
		Set(ui.AddComponent<UIShowDebrief>(), "m_gamePanel", gamePanel);
		TopBar(ui);
		// The pause button opens the Pause scene.
		UIGamePauseButton pause = Button("ButtonPause", gamePanel.gameObject).gameObject.AddComponent<UIGamePauseButton>();
		Set(pause, "m_sceneName", HP.Scenes.Pause);
		Add<UILabel>("Score", gamePanel.gameObject).gameObject.AddComponent<UIScorePointsLabel>();
		Add<UILabel>("EnemyCount", gamePanel.gameObject).gameObject.AddComponent<UIEnemyCountLabel>();
		// true builds "AvatarHealth" with IsAvatar set, and false builds "EnemyHealth".
		foreach (bool avatar in new[] { true, false })
		{
			UIHealthbar bar = Add<UISlider>(avatar ? "AvatarHealth" : "EnemyHealth", gamePanel.gameObject).gameObject.AddComponent<UIHealthbar>();
			bar.IsAvatar = avatar;
			bar.DelayedFilledSprite = Sprite("Delayed", bar.gameObject);
			bar.GetComponent<UISlider>().foregroundWidget = Sprite("Fill", bar.gameObject);
		}
		// Three score bars, with m_iID 0 to 2.
		for (int star = 0; star < 3; star++)
		{
			UIProgressBarScore bar = Add<UISlider>("ScoreStar" + star, gamePanel.gameObject).gameObject.AddComponent<UIProgressBarScore>();
			Set(bar, "m_iID", star);
			Set(bar, "m_spriteFilledOverlay", Sprite("Filled", bar.gameObject));
			// Each bar's fill effect is a prefab carrying a ParticleSystem.
			Set(bar, "m_goFilledFX", EngineHost.CreatePrefab(() => Go("StarFilledFX").AddComponent<ParticleSystem>().gameObject));
			Set(bar, "m_trFXAnchor", Go("FXAnchor", bar.gameObject).transform);
		}
		UIItemMunitionDisplay munition = Add<UIItemMunitionDisplay>("ColorKillerMunition", gamePanel.gameObject);
		Set(munition, "label", Label("Label", munition.gameObject));
		Set(munition, "fadeTween", munition.gameObject.AddComponent<UITweener>());
		UIJokerUsesLeftDisplay joker = Add<UIJokerUsesLeftDisplay>("JokerUses", gamePanel.gameObject);
		Set(joker, "label", Label("Label", joker.gameObject));
		Set(joker, "fadeTween", joker.gameObject.AddComponent<UITweener>());
		UICombatTextHandler combatText = Add<UICombatTextHandler>("CombatText", gamePanel.gameObject);
		combatText.ScoreLabelPrefab = EngineHost.CreatePrefab(() => CombatTextLabel("ScoreText")).GetComponent<UICombatTextLabel>();
		combatText.EnemyDamageLabelPrefab = EngineHost.CreatePrefab(() => CombatTextLabel("EnemyDamageText")).GetComponent<UICombatTextLabel>();
		combatText.AvatarDamageLabelPrefab = EngineHost.CreatePrefab(() => CombatTextLabel("AvatarDamageText")).GetComponent<UICombatTextLabel>();
		// The HP labels exist only when started with --debug; "EnemyHP" has neither IsAvatar nor
		// ShowAttack set.
		foreach (string debug in CheatHandler.ActiveDebug ? new[] { "AvatarHP", "EnemyHP", "EnemyAttack" } : new string[0])
		{
			UIHPDebug hp = Label(debug, gamePanel.gameObject).gameObject.AddComponent<UIHPDebug>();
			hp.IsAvatar = debug == "AvatarHP";
			hp.ShowAttack = debug == "EnemyAttack";
		}
		// The low-health glow starts inactive, as do the splash time overlay and the loading
		// circle below.
		UIGlowHandler glow = gamePanel.gameObject.AddComponent<UIGlowHandler>();
		glow.GlowToActivate = Go("LowHealthGlow", gamePanel.gameObject);
		glow.GlowToActivate.SetActive(false);
		UIActivateSplastime splashTime = gamePanel.gameObject.AddComponent<UIActivateSplastime>();
		splashTime.ToActivate = new[] { Go("SplashTimeOverlay", gamePanel.gameObject) };
		splashTime.ToActivate[0].SetActive(false);
		UIHealthbarSplashTime splashBar = Sprite("SplashTimeBar", gamePanel.gameObject).gameObject.AddComponent<UIHealthbarSplashTime>();
		// The splash time bar carries a one-second clip "HealthbarSplashtime".
		splashBar.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "HealthbarSplashtime");
		splashBar.SplashtimeOverlay = Sprite("Overlay", splashBar.gameObject);
		splashBar.SplashtimeOverlay.gameObject.SetActive(false);
		UILoadingCircleHandler loading = ui.AddComponent<UILoadingCircleHandler>();
		loading.LoadingCircle = Go("LoadingCircle", ui);
		loading.LoadingCircle.SetActive(false);
		MaingameUITutorialPopupHandler tutorialPopups = Add<MaingameUITutorialPopupHandler>("TutorialPopup", ui);
		// The tutorial popup's close button calls the handler's Close.
		Button("ButtonTutorialClose", tutorialPopups.gameObject, tutorialPopups.Close);
	}

	/// <summary>
	/// Each combat text carries a one-second clip named like its object, such as "ScoreText".
	/// </summary>
	private static GameObject CombatTextLabel(string name)
	{
		GameObject go = Go(name);
		go.AddComponent<UICombatTextLabel>();
		Label("Text", go);
		go.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, name);
		return go;
	}

	private static void BuildPause()
	{
		GameObject panel;
		// The pause buttons get no callback here; UIPause holds them through its fields.
		UIPause pause = AdditiveRoot<UIPause>("Pause", false, true, out panel);
		Set(pause, "m_buttonBack", Button("ButtonBack", panel));
		Set(pause, "m_buttonOptions", Button("ButtonOptions", panel));
		Set(pause, "m_buttonRestart", Button("ButtonRestart", panel));
		Set(pause, "m_buttonWorldmap", Button("ButtonWorldmap", panel));
	}

	#endregion

	#region GameDebrief

	private static void BuildDebrief()
	{
		GameObject panel;
		UIDebrief debrief = AdditiveRoot<UIDebrief>("Debrief", false, false, out panel);
		UICheckMessageReward messages = debrief.gameObject.AddComponent<UICheckMessageReward>();
		Set(messages, "m_messageFlags", RewardMessages);
		Set(debrief, "m_labelHeader", Label("Header", panel));
		foreach (string side in new[] { "Left", "Center", "Right" })
		{
			// The field names are built from the side: "Left" fills m_buttonLeft and
			// m_labelBtnLeft, with the label taken from the button's "Label" child.
			UIButton button = Button("Button" + side, panel);
			Set(debrief, "m_button" + side, button);
			Set(debrief, "m_labelBtn" + side, button.transform.Find("Label").GetComponent<UILabel>());
			// Only the left button is a tutorial element.
			if (side == "Left")
				Notify(button, TutorialUIHandler.UIElement.WorldMapDebriefButton);
		}

		GameObject won = Go("Won", panel);
		UIDebriefContentWon wonContent = won.AddComponent<UIDebriefContentWon>();
		Set(wonContent, "m_buttonFacebook", Button("ButtonFacebook", won));
		Set(wonContent, "m_buttonTwitter", Button("ButtonTwitter", won));
		UIScrollView tournament = Add<UIScrollView>("Tournament", won);
		Set(wonContent, "m_tournamentScrollView", tournament);
		Set(wonContent, "m_tournamentGrid", Add<UIGrid>("Grid", tournament.gameObject));
		// The tournament list instantiates its rows from the prefab built by BuildTournamentItem.
		Set(wonContent, "m_goTournamentItemPrefab", EngineHost.CreatePrefab(BuildTournamentItem));
		Set(wonContent, "m_goTournamentConnected", Go("Connected", won));
		Set(wonContent, "m_goTournamentNotConnected", Go("NotConnected", won));
		Set(wonContent, "m_labelTournamentHeader", Label("TournamentHeader", won));
		UIDebriefScoreHandler score = won.AddComponent<UIDebriefScoreHandler>();
		Set(score, "scoreLabel", Label("Score", won));
		UIDebriefStar[] stars = new UIDebriefStar[3];
		for (int i = 0; i < 3; i++)
		{
			stars[i] = Add<UIDebriefStar>("Star" + i, won);
			Set(stars[i], "fillingSprite", Sprite("Filling", stars[i].gameObject));
			Set(stars[i], "bumpSprite", Sprite("Bump", stars[i].gameObject));
			Set(stars[i], "risingSprite", Sprite("Rising", stars[i].gameObject));
			// Each debrief star gets its own Animator.
			Set(stars[i], "animator", stars[i].gameObject.AddComponent<Animator>());
		}
		Set(score, "stars", stars);
		Set(score, "highScoreSprite", Go("HighScore", won));
		Set(wonContent, "scoreHandler", score);
		Set(debrief, "m_wonContainer", wonContent);
		Set(debrief, "m_lostContainer", Go("Lost", panel).AddComponent<UIDebriefContentLost>());

		// The play energy, taking the lost level's heart away.
		LoseEnergyAnimator loseEnergy = Add<LoseEnergyAnimator>("LoseEnergy", panel);
		UIPlayEnergy energy = Add<UIPlayEnergy>("PlayEnergy", loseEnergy.gameObject);
		Set(energy, "m_label", energy.gameObject.AddComponent<UILabel>());
		Set(loseEnergy, "energyLabelHandler", energy);
		Set(loseEnergy, "heartIcon", Sprite("Heart", loseEnergy.gameObject));
		Set(loseEnergy, "newHeartTween", loseEnergy.gameObject.AddComponent<UITweener>());
		// A ten-frame sprite animation with the prefix "Heart_Lost_", inactive at first.
		NGUISpriteAnimation heartAnimation = Add<NGUISpriteAnimation>("HeartLost", loseEnergy.gameObject);
		Set(heartAnimation, "m_sprite", heartAnimation.gameObject.AddComponent<UISprite>());
		Set(heartAnimation, "m_prefix", "Heart_Lost_");
		Set(heartAnimation, "m_frameCount", 10);
		heartAnimation.gameObject.SetActive(false);
		Set(loseEnergy, "loseEnergyAnimation", heartAnimation);

		CoinAnimations.DebriefCoinAnimationSelector coins = Go("Coins", panel).AddComponent<CoinAnimations.DebriefCoinAnimationSelector>();
		Set(debrief, "coinAnimations", coins);
		Set(coins, "coinParticleSystem", CoinParticles(coins.gameObject));
		// Two coin animation types: a reward and a consolation prize, each with its own icon and
		// amount label.
		Set(coins, "types", new[]
		{
			new CoinAnimations.DebriefCoinAnimationSelector.AnimationTypeData { type = CoinAnimations.Type.Reward, data = CoinData("Reward", coins.gameObject) },
			new CoinAnimations.DebriefCoinAnimationSelector.AnimationTypeData { type = CoinAnimations.Type.ConsolationPrize, data = CoinData("Consolation", coins.gameObject) }
		});
	}

	/// <summary>
	/// A particle system whose animation lasts one second, used by the debrief and the reward
	/// popup.
	/// </summary>
	private static CoinAnimations.CoinParticleSystem CoinParticles(GameObject parent)
	{
		CoinAnimations.CoinParticleSystem particles = Add<CoinAnimations.CoinParticleSystem>("CoinParticles", parent);
		Set(particles, "ps", particles.gameObject.AddComponent<ParticleSystem>());
		Set(particles, "animationLength", 1f);
		return particles;
	}

	private static CoinAnimations.AnimationData CoinData(string name, GameObject parent)
	{
		GameObject icon = Go(name + "Icon", parent);
		// The coins start after 0.5 seconds at a rate of 10.
		return new CoinAnimations.AnimationData { rewardIcon = icon, rewardLabel = Label(name + "Amount", icon), coinRate = 10f, waitTimeToStart = 0.5f };
	}

	/// <summary>
	/// A tournament row shows the ranking, avatar and score.
	/// </summary>
	private static GameObject BuildTournamentItem()
	{
		GameObject item = Go("TournamentItem");
		UIDebriefTournamentItem tournamentItem = item.AddComponent<UIDebriefTournamentItem>();
		Set(tournamentItem, "m_labelRanking", Label("Ranking", item));
		Set(tournamentItem, "m_textureAvatar", Add<UITexture>("Avatar", item));
		Set(tournamentItem, "m_labelScore", Label("Score", item));
		return item;
	}

	#endregion

	#region Popups and friends

	private static void BuildRewardPopup()
	{
		GameObject panel;
		UIRewardPopup popup = AdditiveRoot<UIRewardPopup>("RewardPopup", false, true, out panel);
		Set(popup, "m_buttonTwitterShare", Button("ButtonTwitter", panel));
		Set(popup, "m_buttonFacebookShare", Button("ButtonFacebook", panel));
		Set(popup, "m_labelHeader", Label("Header", panel));
		UIRewardsContainer rewards = Add<UIRewardsContainer>("Rewards", panel);
		Set(popup, "m_rewardsContainer", rewards);
		Set(rewards, "m_grid", Add<UIGrid>("Grid", rewards.gameObject));
		Set(rewards, "m_itemPrefab", EngineHost.CreatePrefab(() =>
		{
			GameObject item = Go("Reward");
			Sprite("Currency", item);
			Label("Amount", item);
			return item;
		}));
		UIRewardPopupContentChallenge challenge = Add<UIRewardPopupContentChallenge>("Challenge", panel);
		Set(challenge, "m_labelBadge", Label("Badge", challenge.gameObject));
		UIRewardPopupContentTournament tournament = Add<UIRewardPopupContentTournament>("Tournament", panel);
		foreach (string label in new[] { "m_labelRankingText", "m_labelRanking", "m_labelRanks", "m_labelScore" })
			Set(tournament, label, Label(label.Substring(7), tournament.gameObject));
		// Maps each popup type to the content object shown for it: a finished tournament, a
		// completed challenge or an ad reward.
		Set(popup, "m_arrContents", new[]
		{
			new UIRewardPopup.Map { Type = UIRewardPopup.EType.TournamentComplete, Content = tournament },
			new UIRewardPopup.Map { Type = UIRewardPopup.EType.ChallengeDone, Content = challenge },
			new UIRewardPopup.Map { Type = UIRewardPopup.EType.AdReward, Content = Add<UIRewardPopupContent>("AdReward", panel) }
		});
		CoinAnimations.RewardsCoinAnimationSettings coins = Go("Coins", panel).AddComponent<CoinAnimations.RewardsCoinAnimationSettings>();
		Set(coins, "coinParticleSystem", CoinParticles(coins.gameObject));
		// The reward popup uses a single coin animation set.
		Set(coins, "data", CoinData("Reward", coins.gameObject));
		Set(popup, "coinAnimation", coins);
		Button("ButtonClose", panel, popup.CloseThis);
	}

	private static void BuildSidekickUnlock()
	{
		GameObject panel;
		UIPopupSidekickUnlock popup = AdditiveRoot<UIPopupSidekickUnlock>("SidekickUnlock", false, true, out panel);
		Set(popup, "m_labelHeader", Label("Header", panel));
		Set(popup, "m_labelName", Label("Name", panel));
		Set(popup, "m_spriteSidekick", Sprite("Sidekick", panel));
		Set(popup, "m_spriteBackground", Sprite("Background", panel));
		// The unlock popup's close button has no callback and is handled through m_buttonClose, as
		// are the area unlock's buttons below.
		Set(popup, "m_buttonClose", Button("ButtonClose", panel));
	}

	private static void BuildAreaUnlock()
	{
		GameObject panel;
		UIAreaUnlock popup = AdditiveRoot<UIAreaUnlock>("AreaUnlock", false, true, out panel);
		Set(popup, "m_labelPrice", Label("Price", panel));
		Set(popup, "m_buttonUnlock", Button("ButtonUnlock", panel));
		Set(popup, "m_buttonClose", Button("ButtonClose", panel));
	}

	private static void BuildFriends()
	{
		GameObject panel;
		UIFriends friends = AdditiveRoot<UIFriends>("Friends", true, false, out panel);
		// The friends panel is a tutorial element.
		Notify(panel.transform, TutorialUIHandler.UIElement.FriendsPanel);
		Set(friends, "m_grid", Add<UIGrid>("Grid", panel));
		// Unlike the real money shop, the friend list keeps the prefab object itself as its item
		// template.
		Set(friends, "m_itemPrefab", EngineHost.CreatePrefab(() =>
		{
			GameObject item = Go("Friend");
			UIFriendItem friendItem = item.AddComponent<UIFriendItem>();
			Set(friendItem, "m_labelLevel", Label("Level", item));
			Set(friendItem, "m_labelSidekick", Label("Sidekick", item));
			return item;
		}));
		Button("ButtonClose", panel, friends.CloseThis);
	}

	#endregion

	#region Options, play energy and error

	private static void BuildOptions()
	{
		GameObject panel;
		UIOptions options = AdditiveRoot<UIOptions>("Options", true, false, out panel);
		// One dfGUI toggle per volume type, such as "ToggleMaster"; Commands' click raises Click
		// on dfGUI controls.
		foreach (smpDfToggleSound.VolumeType type in Enum.GetValues(typeof(smpDfToggleSound.VolumeType)))
		{
			smpDfToggleSound toggle = Add<smpDfToggleSound>("Toggle" + type, panel);
			Set(toggle, "m_toggleControl", toggle.gameObject.AddComponent<dfButton>());
			Set(toggle, "m_textLabelOptional", Add<dfLabel>("Label", toggle.gameObject));
			Set(toggle, "m_type", type);
			Set(toggle, "m_bUpdateText", true);
			// Master saves as "VolumeMaster", Music as "VolumeMusic", and every other type as
			// "VolumeSFX".
			Set(toggle, "m_saveString", type == smpDfToggleSound.VolumeType.Master ? "VolumeMaster" : type == smpDfToggleSound.VolumeType.Music ? "VolumeMusic" : "VolumeSFX");
		}
		Button("ButtonClose", panel, options.CloseThis);
	}

	private static void BuildPlayEnergy()
	{
		GameObject panel;
		// The energy refill is an overlay that does not return to a previous panel.
		UIPlayEnergyRefill refill = AdditiveRoot<UIPlayEnergyRefill>("PlayEnergy", false, true, out panel);
		Set(refill, "m_labelPrice", Label("Price", panel));
		Set(refill, "m_buttonRefill", Button("ButtonRefill", panel));
		Button("ButtonClose", panel, refill.CloseThis);
	}

	private static void BuildError()
	{
		// The error screen is not additive, so it has no hidden panel and its labels sit directly
		// under its root.
		UIErrorScreen error = Go("ErrorScreen").AddComponent<UIErrorScreen>();
		Set(error, "m_labelTitle", Label("Title", error.gameObject));
		Set(error, "m_labelDescription", Label("Description", error.gameObject));
	}

	#endregion

	#region Sidekick shop content

	private static void BuildSidekickShopContent(GameObject parent)
	{
		UISidekickPageView page = Add<UISidekickPageView>("SidekickPage", parent);
		Set(page, "grid", Add<UIGrid>("Grid", page.gameObject));
		// The page keeps the UISidekickItem component of the prefab built by BuildSidekickItem.
		Set(page, "sidekickItemPrefab", EngineHost.CreatePrefab(BuildSidekickItem).GetComponent<UISidekickItem>());

		UISidekickBuyButton buy = Add<UISidekickBuyButton>("SidekickBuy", parent);
		UIButton buyButton = Button("ButtonHire", buy.gameObject);
		Notify(buyButton, TutorialUIHandler.UIElement.SidekickBuyButton);
		Set(buy, "m_button", buyButton);
		// The hire button's text comes from the button's "Label" child.
		Set(buy, "m_label", buyButton.transform.Find("Label").GetComponent<UILabel>());
		// The event bubble has its text label as a child.
		Transform bubble = Go("EventBubble", buy.gameObject).transform;
		Set(buy, "m_trEventBubble", bubble);
		Set(buy, "m_labelEventText", Label("EventText", bubble.gameObject));
		CurrentSidekickDamageLabel damage = Label("CurrentDamage", buy.gameObject).gameObject.AddComponent<CurrentSidekickDamageLabel>();
		Set(buy, "m_labelCurrentDamage", damage);

		UISidekickFriend friend = Add<UISidekickFriend>("SidekickFriend", parent);
		UIButton equip = Button("ButtonFriendSidekick", friend.gameObject);
		Notify(equip, TutorialUIHandler.UIElement.FriendSidekickCall);
		Set(friend, "m_buttonEquip", equip);
		Set(friend, "m_buttonSidekick", Button("ButtonFriendSidekickView", friend.gameObject));
		Set(friend, "m_spriteSidekick", Sprite("FriendSidekick", friend.gameObject));
		Set(friend, "m_buttonWakeUp", Button("ButtonWakeUp", friend.gameObject));
		// The sleep timer sprite sits inside a "SleepTimerFrame" object.
		Set(friend, "m_spriteSleepTimer", Sprite("SleepTimer", Go("SleepTimerFrame", friend.gameObject)));
		Set(friend, "m_goSleepAnimation", Go("SleepAnimation", friend.gameObject));
		Set(friend, "m_labelPrice", Label("WakeUpPrice", friend.gameObject));

		// Two beauty views, "BeautySelf" and "BeautyFriend", with buttons "ButtonBeautySelf" and
		// "ButtonBeautyFriend".
		foreach (UISidekickBeautyView.Owner owner in new[] { UISidekickBeautyView.Owner.Self, UISidekickBeautyView.Owner.Friend })
		{
			UISidekickBeautyView view = Add<UISidekickBeautyView>("Beauty" + owner, parent);
			Set(view, "m_owner", owner);
			Set(view, "m_spriteSidekick", Sprite("Sidekick", view.gameObject));
			Set(view, "m_buttonSidekick", Button("ButtonBeauty" + owner, view.gameObject));
		}

		SidekickCountLabel count = Add<SidekickCountLabel>("SidekickCount", parent);
		Set(count, "label", count.gameObject.AddComponent<UILabel>());
	}

	/// <summary>
	/// A sidekick list entry with two atlases, a default one and a desaturated one.
	/// </summary>
	private static GameObject BuildSidekickItem()
	{
		GameObject go = Go("SidekickItem");
		UISidekickItem item = go.AddComponent<UISidekickItem>();
		Set(item, "m_button", Button("Button", go));
		Set(item, "m_labelName", Label("Name", go));
		Set(item, "m_spriteCheck", Sprite("Check", go));
		Set(item, "m_spriteBackground", Sprite("Background", go));
		Set(item, "m_spriteSidekick", Sprite("Sidekick", go));
		Set(item, "m_atlasDefault", Add<UIAtlas>("AtlasDefault", go));
		Set(item, "m_atlasDesaturated", Add<UIAtlas>("AtlasDesaturated", go));
		return go;
	}

	#endregion
}
