// Stands in for the Unity engine: the object model (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model on top of the shared EngineHost.Loop. Live GameObjects are
	/// added to its objects list when constructed, unless built while prefabDepth is above zero,
	/// and component creation and activation changes are reported to it. Destroy queues the object
	/// with a due time, and SendMessage, Invoke and coroutines are routed through it as well. Once
	/// flagged destroyed, an object compares equal to null through the overloaded ==, != and bool
	/// operators. Instantiate rebuilds a GameObject hierarchy and maps each original to its copy.
	/// It then copies fields, pointing references into the original hierarchy at the copies, before
	/// announcing the new components.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool destroyed;
		string objName;
		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { var c = this as Component; return (object)c != null ? ((object)c.go != null ? c.go.objName : null) : objName; }
			set { var c = this as Component; if ((object)c != null) c.go.objName = value; else objName = value; }
		}

		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed) || (other is Object && this == (Object)other); }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool da = Dead(a), db = Dead(b);
			if (da || db) return da && db;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original) { return Clone.Instantiate(original, null, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Clone.Instantiate(original, parent, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone.Instantiate(original, null, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone.Instantiate(original, parent, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Instantiate(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone.Instantiate(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone.Instantiate(original, null, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			EngineHost.Loop.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { EngineHost.Loop.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.Loop.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component != null ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in EngineHost.Loop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tf;
		internal bool selfActive = true, keep, asset;
		string objTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			asset = EngineHost.Loop.prefabDepth > 0;
			tf = new Transform();
			Attach(tf);
			if (!asset) EngineHost.Loop.objects.Add(this);
			foreach (var t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tf; } }
		public int layer { get; set; }
		public string tag { get { return objTag; } set { objTag = value; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy { get { return selfActive && ((object)tf.parentTf == null || tf.parentTf.go.activeInHierarchy); } }
		public bool CompareTag(string t) { return objTag == t; }

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			EngineHost.Loop.Created(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in tf.children.ToArray())
				foreach (var g in child.go.Tree(includeInactive)) yield return g;
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			for (var t = tf; (object)t != null; t = t.parentTf)
				if (includeInactive || t.go.activeInHierarchy) list.AddRange(t.go.GetComponents(type));
			return list.ToArray();
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component GetComponentInParent(Type type) { return GetComponentsInParent(type).FirstOrDefault(); }
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was != activeInHierarchy) EngineHost.Loop.ActivationChanged(this, !was);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(new[] { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { Send(Tree(false), methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var list = new List<GameObject>();
			for (var t = tf; (object)t != null; t = t.parentTf) list.Add(t.go);
			Send(list, methodName, value, options);
		}
		static void Send(IEnumerable<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in targets.ToList())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
					if (!c.destroyed && EngineHost.Loop.Call(c, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			var first = parts.Where(p => p.Length > 0).FirstOrDefault();
			string rest = string.Join("/", parts.SkipWhile(p => p.Length == 0).Skip(1).ToArray());
			foreach (var g in EngineHost.Loop.objects)
			{
				if (g.destroyed || g.name != first || !g.activeInHierarchy || (rooted && (object)g.tf.parentTf != null)) continue;
				if (rest.Length == 0) return g;
				var t = g.tf.Find(rest);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.Loop.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.objTag == tag).ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return (object)go != null ? go.tf : null; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
		public Component GetComponentInChildren(Type t, bool includeInactive = false) { return go.GetComponentInChildren(t, includeInactive); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return go.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
		public Component GetComponentInParent(Type t) { return go.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type t, bool includeInactive = false) { return go.GetComponentsInParent(t, includeInactive); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { go.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { go.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				var mb = this as MonoBehaviour;
				if ((object)mb != null && (object)go != null && go.activeInHierarchy && mb.awoken) EngineHost.Loop.Call(mb, value ? "OnEnable" : "OnDisable", null, false);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && (object)go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.Loop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = EngineHost.Loop.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineHost.Loop.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineHost.Loop.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { EngineHost.Loop.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineHost.Loop.StopCoroutines(this, c => c.method == methodName); }
		public void StopAllCoroutines() { EngineHost.Loop.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.Loop.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, at = Time.time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { EngineHost.Loop.invokes.RemoveAll(i => i.target == (object)this); }
		public void CancelInvoke(string methodName) { EngineHost.Loop.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }
		public bool IsInvoking() { return EngineHost.Loop.invokes.Any(i => i.target == (object)this); }
		public bool IsInvoking(string methodName) { return EngineHost.Loop.invokes.Any(i => i.target == (object)this && i.method == methodName); }

	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return Create(type, null); }
		/// <summary>Creates the asset, fills its serialized fields, then sends Awake and OnEnable.</summary>
		internal static ScriptableObject Create(Type type, Action<ScriptableObject> fill)
		{
			var s = (ScriptableObject)Activator.CreateInstance(type, true);
			s.name = "";
			if (fill != null) fill(s);
			EngineHost.Loop.Call(s, "Awake", null, false);
			EngineHost.Loop.Call(s, "OnEnable", null, false);
			return s;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	/// <summary>Instantiate: clones a GameObject hierarchy, copies the serialized fields, remaps references inside the clone.</summary>
	internal static class Clone
	{
		internal static Object Instantiate(Object original, Transform parent, Vector3? pos, Quaternion? rot)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var comp = original as Component;
			var srcGo = original as GameObject ?? (comp != null ? comp.go : null);
			if (srcGo == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = null;
			EngineHost.Loop.Build(() =>
			{
				clone = Tree(srcGo, null, map);
				clone.name = srcGo.name + "(Clone)";
				foreach (var pair in map.ToList())
				{
					var c = pair.Value as Component;
					if ((object)c != null && !(c is Transform)) CopyFields(pair.Key, c, map, 0);
				}
				if (parent != null) clone.tf.SetParent(parent, false);
				if (pos.HasValue) clone.tf.position = pos.Value;
				if (rot.HasValue) clone.tf.rotation = rot.Value;
				foreach (var c in map.Values.OfType<Component>().ToList()) EngineHost.Loop.Created(c);
			});
			return (Object)map[original];
		}

		static GameObject Tree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			go.selfActive = src.selfActive;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.tf] = go.tf;
			go.tf.localPosition = src.tf.localPosition;
			go.tf.localRotation = src.tf.localRotation;
			go.tf.localScale = src.tf.localScale;
			if (parent != null) { go.tf.parentTf = parent; parent.children.Add(go.tf); }
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (var child in src.tf.children) Tree(child.go, go.tf, map);
			return go;
		}

		static readonly Type[] core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

		/// <summary>Engine and plug-in stand-ins keep their state in plain fields; the scripts follow the engine's serialization rules.</summary>
		static bool StandIn(Type t) { var n = t.Assembly.GetName().Name; return n == "UnityEngine" || n == "Plugins"; }

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			var b = src as Behaviour;
			if (b != null) ((Behaviour)dst).isEnabled = b.isEnabled;
			for (var t = src.GetType(); t != null && Array.IndexOf(core, t) < 0; t = t.BaseType)
			{
				bool standIn = StandIn(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ft = f.FieldType;
					if (standIn ? ft.IsGenericType && !ft.IsValueType && ft.GetGenericTypeDefinition() != typeof(List<>) && !typeof(Delegate).IsAssignableFrom(ft)
						: f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialized(ft)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, depth));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)
				|| (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
		}

		/// <summary>References to objects of the cloned hierarchy (delegate targets included) point into the clone.</summary>
		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			object m;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			var d = v as Delegate;
			if (d != null)
			{
				Delegate r = null;
				foreach (var x in d.GetInvocationList())
					r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out m) ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x);
				return r;
			}
			if (depth > 7) return null;
			var arr = v as Array;
			if (arr != null)
			{
				var a = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) a.SetValue(Copy(arr.GetValue(i), map, depth + 1), i);
				return a;
			}
			var type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(type);
				foreach (var e in (IList)v) l.Add(Copy(e, map, depth + 1));
				return l;
			}
			object copy;
			if (StandIn(type)) copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			else if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) copy = Activator.CreateInstance(type, true);
			else return v;
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
