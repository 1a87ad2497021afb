// Stands in for the Unity engine: Resources (files under EngineHost.ResourcesPath, prefabs from registered builders), TextAsset, WWW over HTTP, AssetBundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data;
		public TextAsset() { data = new byte[0]; }
		public string text { get { using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			o = LoadAsset(path, type);
			if (o != null) { o.name = Path.GetFileName(path); cache[key] = o; }
			return o;
		}

		/// <summary>The file for a resource path, any extension; names match without regard to case, as the engine's do.</summary>
		static string FileFor(string path)
		{
			string dir = EngineHost.ResourcesPath;
			var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
			if (dir == null || parts.Length == 0 || !Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
		}

		static Object LoadAsset(string path, Type type)
		{
			string file = FileFor(path);
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (file == null) return null;
				return ScriptableObject.Create(type, so => JsonConvert.PopulateObject(File.ReadAllText(file), so, new JsonSerializerSettings { ContractResolver = new FieldResolver() }));
			}
			Func<GameObject> build;
			bool registered = EngineHost.prefabs.TryGetValue(path, out build);
			if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !registered))
				return file == null ? null : new TextAsset { data = File.ReadAllBytes(file) };
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				var prefab = (GameObject)Load(path, typeof(GameObject), () =>
				{
					if (registered) return EngineHost.CreatePrefab(build);
					// Unity's Resources.Load returns null for a path with no asset. Here a
					// GameObject or Object load with no file and no registered prefab gives a
					// blank prefab and logs a warning.
					Debug.LogWarning("Resources.Load: no prefab registered for '" + path + "', a blank one stands in.");
					return EngineHost.CreatePrefab(() => new GameObject(Path.GetFileName(path)));
				});
				return type == typeof(GameObject) || type == typeof(Object) ? (Object)prefab : prefab.GetComponent(type);
			}
			// Any other type gets a fresh instance even when no file exists, where Unity would
			// return null.
			return (Object)Activator.CreateInstance(type, true);
		}

		static Object Load(string path, Type type, Func<Object> make)
		{
			string key = type.FullName + ":" + path;
			Object o;
			if (!cache.TryGetValue(key, out o) || !o) cache[key] = o = make();
			return o;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(EngineHost.ResourcesPath, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type)).Where(o => o != null).ToArray();
		}

		/// <summary>Serialized fields of a ScriptableObject: public fields and [SerializeField] private ones.</summary>
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type t)
			{
				var list = new List<MemberInfo>();
				for (; t != null && t != typeof(ScriptableObject); t = t.BaseType)
					list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}

	/// <summary>Real HTTP GET/POST (and file://) on a background task; isDone turns true at the start of the first frame after the answer is in.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		static readonly List<WWW> inFlight = new List<WWW>();
		/// <summary>The longest a frame waits for the answers under way (a server that keeps still).</summary>
		const int Patience = 5000;

		/// <summary>
		/// As in the engine, an answer shows between frames, never in the frame that sent its request: each frame
		/// first waits (up to Patience) for the requests under way and hands on the answers that are in, so a
		/// request sent in one frame is answered at the start of the next however busy the machine is.
		/// </summary>
		internal static void AwaitFrame()
		{
			if (inFlight.Count == 0) return;
			var requests = inFlight.ToArray();
			Task.WaitAll(requests.Select(r => r.fetch).ToArray(), Patience);
			foreach (var r in requests)
				if (r.fetch.IsCompleted) { r.done = true; inFlight.Remove(r); }
		}
		Task fetch;
		bool done;
		string err;
		byte[] data;
		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			fetch = Task.Run(() => Fetch(postData, headers));
			inFlight.Add(this);
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile) { data = File.ReadAllBytes(uri.LocalPath); return; }
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (var h in headers)
						if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
				using (var resp = await client.SendAsync(req))
				{
					data = await resp.Content.ReadAsByteArrayAsync();
					if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { err = e.InnerException != null ? e.InnerException.Message : e.Message; }
			finally { if (data == null) data = new byte[0]; }
		}

		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress here is only 0 or 1, while Unity's WWW reports the fraction downloaded so far.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(data) : ""; } }
		/// <summary>
		/// This always returns a new 2×2 texture and ignores the downloaded bytes, unlike Unity,
		/// which decodes the image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
		public AssetBundle assetBundle { get { return done && err == null ? new AssetBundle() : null; } }
		public void Dispose() { }
		/// <summary>
		/// The version is ignored and nothing is cached, while Unity keeps the download in its
		/// cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}

	public class AssetBundle : Object
	{
		/// <summary>
		/// This returns an empty array whatever the bundle holds, unlike Unity, which returns the
		/// bundle's assets.
		/// </summary>
		public Object[] LoadAll() { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
