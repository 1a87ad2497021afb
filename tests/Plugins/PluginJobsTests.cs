using System;
using System.Collections.Generic;
using System.IO;
using PathologicalGames;
using UnityEngine;
using Xunit;

// Jobs of the game running through the plug-in stand-ins.
public class PluginJobsTests
{
	// Sound settings: clicking the dfGUI sound toggle mutes the master volume, saves it and shows "Off"; a second click restores it.
	[Fact]
	public void SoundToggleClickMutesAndRestoresVolume()
	{
		Fresh.Start();
		GameObject go = new GameObject("SoundToggle");
		dfButton button = go.AddComponent<dfButton>();
		dfLabel label = go.AddComponent<dfLabel>();
		smpDfToggleSound toggle = go.AddComponent<smpDfToggleSound>();
		EngineHost.SetPrivateField(toggle, "m_toggleControl", button);
		EngineHost.SetPrivateField(toggle, "m_textLabelOptional", label);
		EngineHost.SetPrivateField(toggle, "m_bUpdateText", true);
		EngineHost.Frame();
		Assert.Equal("On", label.Text);

		Assert.True(button.DoClick());
		Assert.Equal(0f, SoundManager.GetVolume());
		Assert.Equal(0f, PlayerPrefs.GetFloat("VolumeMaster", -1f));
		Assert.Equal("Off", label.Text);

		button.DoClick();
		Assert.Equal(1f, SoundManager.GetVolume());
		Assert.Equal("On", label.Text);
	}

	// Combat text: a label spawned from the "CombatText" pool shows its text, despawns itself once its animation is over,
	// and the next spawn of the same prefab reuses that instance.
	[Fact]
	public void CombatTextLabelDespawnsToItsPoolAndIsReused()
	{
		Fresh.Start();
		GameObject poolObject = new GameObject("CombatTextPool");
		poolObject.AddComponent<SpawnPool>();
		GameObject prefab = EngineHost.CreatePrefab(() =>
		{
			GameObject root = new GameObject("ScoreLabel");
			root.AddComponent<UICombatTextLabel>();
			root.AddComponent<Animation>();
			GameObject text = new GameObject("Text");
			text.AddComponent<UILabel>();
			text.transform.parent = root.transform;
			return root;
		});
		SpawnPool pool = PoolManager.Pools["CombatText"];

		Transform label = pool.Spawn(prefab.transform, poolObject.transform);
		label.GetComponent<UICombatTextLabel>().Show(Vector3.one, "120", pool);
		Assert.Equal("120", label.GetComponentInChildren<UILabel>().text);
		Assert.True(pool.IsSpawned(label));

		EngineHost.RunFrames(2);
		Assert.False(pool.IsSpawned(label));
		Assert.False(label.gameObject.activeSelf);

		Transform again = pool.Spawn(prefab.transform, poolObject.transform);
		Assert.Same(label, again);
		Assert.True(again.gameObject.activeSelf);
	}

	// World-map sky: a cloud's GoKit tween carries it across the sky over frames; on completion the controller sends it
	// round again from the left edge.
	[Fact]
	public void CloudCrossesTheSkyThenStartsAgainFromTheLeft()
	{
		Fresh.Start();
		GameObject cloudPrefab = EngineHost.CreatePrefab(() =>
		{
			GameObject c = new GameObject("Cloud");
			c.AddComponent<MeshRenderer>();
			c.AddComponent<tk2dSprite>();
			return c;
		});
		Transform sky = new GameObject("Sky").transform;
		WorldmapCloudsController clouds = new GameObject("Clouds").AddComponent<WorldmapCloudsController>();
		clouds.CloudsPrefabs = new List<GameObject> { cloudPrefab };
		clouds.SkyPlane = sky;
		clouds.CloudsSettings = new CloudSettings(Color.white, Color.gray, Color.black) { MinimalSpeed = 100f, MaximalSpeed = 100f, MaximalAmount = 1 };
		clouds.IsInitilized = true;

		EngineHost.Frame();
		Transform cloud = sky.GetChild(0);
		float start = cloud.localPosition.x;
		EngineHost.RunFrames(30);
		Assert.InRange(cloud.localPosition.x, start + 0.05f, 0.7f);

		Assert.True(EngineHost.RunUntil(() => cloud.localPosition.x < -0.7f, 90));
		Assert.Equal(1, sky.childCount);
		EngineHost.RunFrames(10);
		Assert.True(cloud.localPosition.x > -0.75f);
	}

	// Android OBB: with no expansion file the downloader fetches and waits on the loader scene; once the main expansion
	// file is there it goes on to "MenuWelcome".
	[Fact]
	public void ObbDownloaderWaitsForTheExpansionFileThenOpensWelcome()
	{
		Fresh.Start();
		string saved = EngineHost.PersistentDataPath;
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "obb-test-" + Guid.NewGuid().ToString("N"));
		EngineHost.RegisterScene("MenuWelcome", () => new GameObject("Welcome"));
		new GameObject("Obb").AddComponent<AndroidObbDownloader>();
		EngineHost.RunFrames(30);
		Assert.Null(GameObject.Find("Welcome"));

		string folder = GooglePlayDownloader.GetExpansionFilePath();
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "main.1.game.obb"), new byte[] { 1 });
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "MenuWelcome", 120));
		Assert.NotNull(GameObject.Find("Welcome"));
		Directory.Delete(EngineHost.PersistentDataPath, true);
		EngineHost.PersistentDataPath = saved;
	}

	// Facebook connect: with no Facebook session the login attempt fails, so the connection reports failure once and links nothing.
	[Fact]
	public void FacebookConnectEndsInFailureWithoutASession()
	{
		Fresh.Start();
		FacebookConnection connection = new FacebookConnection();
		connection.Init();
		int calls = 0;
		bool? connected = null;

		connection.Add(null, ok => { calls++; connected = ok; });
		connection.Add(null, ok => { });

		Assert.Equal(1, calls);
		Assert.False(connected);
		Assert.Null(connection.LastConnectedAccesToken);
	}
}
