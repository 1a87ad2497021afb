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
		EngineHost.Reset();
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
		EngineHost.Reset();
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

	// A GoKit tween moves its target over frames, reaches the end position, then calls onComplete with its target.
	[Fact]
	public void GoTweenMovesOverFramesThenCompletes()
	{
		EngineHost.Reset();
		Transform cloud = new GameObject("Cloud").transform;
		AbstractGoTween finished = null;
		GoTweenConfig config = new GoTweenConfig();
		config.addTweenProperty(new PositionTweenProperty(new Vector3(3f, 0f, 0f), false, true));
		config.onComplete(t => finished = t);
		Go.to(cloud, 1f, config);

		EngineHost.RunFrames(15);
		Assert.Null(finished);
		Assert.InRange(cloud.localPosition.x, 1f, 2f);

		Assert.True(EngineHost.RunUntil(() => finished != null, 30));
		Assert.Equal(3f, cloud.localPosition.x);
		Assert.Same(cloud, Go.targetFromTween(finished));
	}
}
