using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
	/// <summary>A script that records the messages the engine sends it.</summary>
	public class Probe : MonoBehaviour
	{
		public Probe Other;
		public Transform Child;
		public readonly List<string> Log = new List<string>();
		void Awake() { Log.Add("Awake:" + (Other != null)); }
		void OnEnable() { Log.Add("OnEnable"); }
		void Start() { Log.Add("Start@" + Time.frameCount); }
		void OnDisable() { Log.Add("OnDisable"); }
		void OnDestroy() { Log.Add("OnDestroy"); }
		void OnLevelWasLoaded(int level) { Log.Add("Loaded:" + Application.loadedLevelName); }
		/// <summary>
		/// Records three frames: when the scaled wait ends, when the nested Inner resumes after its
		/// one-frame yield, and when Wait continues after Inner ends.
		/// </summary>
		public IEnumerator Wait(float seconds, List<int> frames)
		{
			yield return new WaitForSeconds(seconds);
			frames.Add(Time.frameCount);
			yield return Inner(frames);
			frames.Add(Time.frameCount);
		}
		IEnumerator Inner(List<int> frames) { yield return null; frames.Add(Time.frameCount); }
		public void Ping() { Log.Add("Ping@" + Time.frameCount); }
		public IEnumerator Fetch(string url)
		{
			var www = new WWW(url);
			yield return www;
			Log.Add(www.error ?? www.text);
		}
	}

	public class Settings : ScriptableObject
	{
		[SerializeField] private int count;
		public string Title;
		public int Count { get { return count; } }
	}

	public class PlayerLoopTests
	{
		/// <summary>
		/// A 0.5 s clip lasts 15 frames. The effect is still active after 14 frames and hidden
		/// after 16.
		/// </summary>
		[Fact]
		public void UnityAnimationPlayHidesTheEffectOnceTheClipHasRun()
		{
			EngineHost.Reset();
			var host = new GameObject("host").AddComponent<Probe>();
			var effect = new GameObject("effect");
			effect.SetActive(false);
			var anim = new GameObject("visual").AddComponent<Animation>();
			anim.transform.parent = effect.transform;
			anim.AddClip(new AnimationClip { length = 0.5f }, "Explode");

			Assert.Same(anim, UnityAnimationPlay.Play(effect, "Explode", host));
			Assert.True(effect.activeSelf);
			EngineHost.RunFrames(14);
			Assert.True(effect.activeSelf);
			EngineHost.RunFrames(2);
			Assert.False(effect.activeSelf);
		}

		[Fact]
		public void SceneLoadKeepsOnlyDontDestroyOnLoadObjects()
		{
			EngineHost.Reset();
			Probe a = null, b = null;
			EngineHost.RegisterScene("Menu", () =>
			{
				a = new GameObject("A").AddComponent<Probe>();
				b = new GameObject("B").AddComponent<Probe>();
				a.Other = b; // set as the scene file would, before any Awake
			});
			EngineHost.RegisterScene("Game", () => new GameObject("G"));
			Application.LoadLevel("Menu");
			Assert.True(Application.isLoadingLevel);
			EngineHost.Frame();
			// Menu loads only in the next Frame. Awake already sees the field set in the builder,
			// and OnLevelWasLoaded follows OnEnable.
			Assert.Equal(new[] { "Awake:True", "OnEnable", "Loaded:Menu" }, a.Log);
			Object.DontDestroyOnLoad(b);

			Application.LoadLevel("Game");
			EngineHost.Frame();
			// Once destroyed, a compares equal to null, yet its Log is still readable. loadedLevel
			// 1 matches Game being the second scene registered.
			Assert.True(a == null);
			Assert.Contains("OnDestroy", a.Log);
			Assert.NotNull(GameObject.Find("B"));
			Assert.NotNull(GameObject.Find("G"));
			Assert.Equal("Loaded:Game", b.Log[b.Log.Count - 1]);
			Assert.Equal(1, Application.loadedLevel);

			EngineHost.RegisterScene("Popup", () => new GameObject("P"));
			EngineHost.RegisterScene("Hud", () => new GameObject("H"));
			// Both additive loads queued in one frame run, and neither replaces the loaded level
			// name.
			Application.LoadLevelAdditive("Popup");
			Application.LoadLevelAdditive("Hud");
			EngineHost.Frame();
			Assert.NotNull(GameObject.Find("G"));
			Assert.NotNull(GameObject.Find("P"));
			Assert.NotNull(GameObject.Find("H"));
			Assert.Equal("Game", Application.loadedLevelName);
		}

		[Fact]
		public void InstantiateClonesThePrefabAndRemapsItsReferences()
		{
			EngineHost.Reset();
			var outside = new GameObject("outside").AddComponent<Probe>();
			var prefab = EngineHost.CreatePrefab(() =>
			{
				var p = new GameObject("Item").AddComponent<Probe>();
				p.Child = new GameObject("Icon").transform;
				p.Child.parent = p.transform;
				p.Other = outside;
				var button = new GameObject("Button").AddComponent<UIButton>();
				button.transform.parent = p.transform;
				button.onClick.Add(new EventDelegate(p.Ping));
				return p.gameObject;
			});
			var prefabProbe = prefab.GetComponent<Probe>();
			Assert.Empty(prefabProbe.Log);
			Assert.Null(GameObject.Find("Item"));

			// The prefab stays out of the scene and its Probe gets no Awake. The clone gets Awake
			// and OnEnable at once, and its Child points to its own Icon. Its outside reference is
			// kept, and its button calls the clone's Ping, never the prefab's.
			var clone = (GameObject)Object.Instantiate(prefab);
			var probe = clone.GetComponent<Probe>();
			Assert.Equal("Item(Clone)", clone.name);
			Assert.Same(clone.transform.Find("Icon"), probe.Child);
			Assert.Same(outside, probe.Other);
			Assert.Equal(new[] { "Awake:True", "OnEnable" }, probe.Log);
			EngineHost.Frame();
			Assert.True(clone.GetComponentInChildren<UIButton>().Click());
			Assert.Equal("Ping@1", probe.Log[probe.Log.Count - 1]);
			Assert.Empty(prefabProbe.Log);
		}

		[Fact]
		public void CoroutinesWaitScaledSecondsAndNestedRoutines()
		{
			EngineHost.Reset();
			var p = new GameObject("p").AddComponent<Probe>();
			var frames = new List<int>();
			p.StartCoroutine(p.Wait(1f, frames));
			p.Invoke("Ping", 0.5f);
			// Ping, invoked at 0.5 s, runs at frame 15, and the 1 s wait ends at frame 30. Two
			// frames later the list is 30, 31, 31, because Inner resumes at 31 and Wait continues
			// in that same frame.
			EngineHost.RunFrames(29);
			Assert.Empty(frames);
			EngineHost.Frame();
			Assert.Equal(new[] { 30 }, frames);
			Assert.Contains("Ping@15", p.Log);
			EngineHost.RunFrames(2);
			Assert.Equal(new[] { 30, 31, 31 }, frames);

			// With timeScale at 0, the scaled wait never ends, so ten frames add nothing.
			Time.timeScale = 0f;
			p.StartCoroutine(p.Wait(0.1f, frames));
			EngineHost.RunFrames(10);
			Assert.Equal(3, frames.Count);
		}

		[Fact]
		public void DestroyedObjectEqualsNullAfterTheFrameAndStopsItsCoroutines()
		{
			EngineHost.Reset();
			var p = new GameObject("p").AddComponent<Probe>();
			var frames = new List<int>();
			p.StartCoroutine(p.Wait(0.2f, frames));
			Object.Destroy(p.gameObject);
			// Destroy takes effect at the end of the frame. Start@1 shows Start still ran first.
			Assert.False(p == null);
			EngineHost.Frame();
			Assert.True(p == null);
			Assert.False(p);
			Assert.Equal(new[] { "Awake:False", "OnEnable", "Start@1", "OnDisable", "OnDestroy" }, p.Log);
			// The coroutine stopped with its object, so the frames list stays empty.
			EngineHost.RunFrames(10);
			Assert.Empty(frames);
			Assert.Null(Object.FindObjectOfType<Probe>());
		}

		[Fact]
		public void KeysAndPlayerPrefsFollowTheHost()
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "engine-test-" + System.Guid.NewGuid());
			// A press reads as GetKeyDown in the next frame, and the frame after reports GetKeyUp.
			EngineHost.PressKey(KeyCode.Escape);
			EngineHost.Frame();
			Assert.True(Input.GetKeyDown(KeyCode.Escape));
			EngineHost.Frame();
			Assert.False(Input.GetKey(KeyCode.Escape));
			Assert.True(Input.GetKeyUp(KeyCode.Escape));

			PlayerPrefs.SetInt("level", 7);
			// The value set by SetInt survives Reset. GetString on that key gives the default.
			EngineHost.Reset();
			Assert.Equal(7, PlayerPrefs.GetInt("level"));
			Assert.Equal("x", PlayerPrefs.GetString("level", "x"));
		}
	
		[Fact]
		public void WwwFetchesFilesAndReportsFailedConnections()
		{
			EngineHost.Reset();
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "hello");
			var p = new GameObject("p").AddComponent<Probe>();
			p.StartCoroutine(p.Fetch(new System.Uri(file).AbsoluteUri));
			p.StartCoroutine(p.Fetch("http://127.0.0.1:1/"));
			// The five entries are Awake, OnEnable and Start, plus one per fetch: the file's text
			// and the refused connection's error.
			Assert.True(EngineHost.RunUntil(() => p.Log.Count == 5, 3000));
			Assert.Contains("hello", p.Log);
			Assert.DoesNotContain(null, p.Log);
		}
	
		[Fact]
		public void ResourcesLoadFilesByAnyExtensionAndPrefabsOnce()
		{
			EngineHost.Reset();
			EngineHost.ResourcesPath = Directory.CreateTempSubdirectory().FullName;
			Directory.CreateDirectory(Path.Combine(EngineHost.ResourcesPath, "Languages"));
			File.WriteAllText(Path.Combine(EngineHost.ResourcesPath, "Languages", "en_US.po"), "msgid");
			File.WriteAllText(Path.Combine(EngineHost.ResourcesPath, "Settings.json"), "{\"count\":3,\"Title\":\"T\"}");
			int built = 0;
			EngineHost.RegisterPrefab("UI/Panel", () => { built++; return new GameObject("Panel"); });

			// The folder name matches regardless of case, and the .po extension need not be given.
			Assert.Equal("msgid", Resources.Load<TextAsset>("languages/en_US").text);
			Assert.Null(Resources.Load<TextAsset>("Languages/de_DE"));
			var s = Resources.Load<Settings>("Settings");
			Assert.Equal(3, s.Count);
			Assert.Equal("T", s.Title);
			// Both loads return the same prefab, built once and kept out of the scene. An
			// unregistered path gives a blank prefab named after its last part.
			Assert.Same(Resources.Load("UI/Panel"), Resources.Load<GameObject>("UI/Panel"));
			Assert.Equal(1, built);
			Assert.Null(GameObject.Find("Panel"));
			Assert.Equal("Missing", ((GameObject)Resources.Load("UI/Missing")).name);
			EngineHost.Reset();
		}
	}
}
