/*
 * Keeps per-key tutorial solved flags in a lazily created singleton and saves them as JSON under
 * the persistent data path. The first access to Instance builds a DontDestroyOnLoad object
 * carrying this component and TutorialDistributor. The flag table is read from disk on first use
 * through Holder. Each mutating call only sets m_changed, and the next Update writes the whole
 * table in one go. Unknown keys are registered on demand with default settings, so even querying a
 * key creates its entry.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class HPTutorialFramework : MonoBehaviour
{
	/// <summary>
	/// Root object that is serialized to and from the progress file.
	/// </summary>
	private class ValueHolder
	{
		public Dictionary<string, Value> Values = new Dictionary<string, Value>();
	}

	/// <summary>
	/// Per-key record: Solved is the progress flag, and CanBeReset decides whether Reset may clear
	/// it.
	/// </summary>
	private class Value
	{
		public bool CanBeReset;

		public bool Solved;

		public void Fill(ValueBuilder builder)
		{
			CanBeReset = builder.CanBeReset;
		}

		/// <summary>
		/// Returns true only when a flag was actually cleared; a key with CanBeReset false stays
		/// solved.
		/// </summary>
		public bool Reset()
		{
			if (CanBeReset && Solved)
			{
				Solved = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only on the first transition to solved, which lets Solve raise its
		/// notifications once per key.
		/// </summary>
		public bool Solve()
		{
			if (!Solved)
			{
				Solved = true;
				return true;
			}
			return false;
		}
	}

	public class ValueBuilder
	{
		public bool CanBeReset
		{
			get;
			set;
		}

		/// <summary>
		/// Private so builders come only from Create; keys are resettable by default.
		/// </summary>
		private ValueBuilder()
		{
			CanBeReset = true;
		}

		public static ValueBuilder Create()
		{
			return new ValueBuilder();
		}
	}

	/// <summary>
	/// Ensures the object is created at most once per run; after it is destroyed, OnDestroy clears
	/// m_instance while this stays true, so Instance returns null from then on.
	/// </summary>
	private static bool m_created;

	private static HPTutorialFramework m_instance;

	/// <summary>
	/// When set, IsSolved reports every key as solved without changing the stored flags.
	/// </summary>
	public static bool IgnoreTutorials = false;

	private bool m_changed;

	private ValueHolder m_valueHolder;

	public event Action<string> OnSolved;

	public static HPTutorialFramework Instance
	{
		get
		{
			if (m_instance != null || m_created)
			{
				return m_instance;
			}
			m_created = true;
			Type[] components = new Type[2]
			{
				typeof(HPTutorialFramework),
				typeof(TutorialDistributor)
			};
			GameObject gameObject = new GameObject("HPTutorialHandler", components);
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			m_instance = gameObject.GetComponent<HPTutorialFramework>();
			return m_instance;
		}
	}

	private ValueHolder Holder
	{
		get
		{
			if (m_valueHolder == null)
			{
				read();
			}
			return m_valueHolder;
		}
	}

	/// <summary>
	/// Batches changes: any number of changes within one frame lead to a single file write.
	/// </summary>
	private void Update()
	{
		if (m_changed)
		{
			write();
			m_changed = false;
		}
	}

	private void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
		}
	}

	/// <summary>
	/// For an existing key, Fill copies only CanBeReset, so its Solved flag is kept; with
	/// buildEvenIfThere false, an existing key is left untouched.
	/// </summary>
	public void RegisterKey(string key, ValueBuilder builder, bool buildEvenIfThere = true)
	{
		if (ContainsKey(key))
		{
			if (buildEvenIfThere)
			{
				Holder.Values[key].Fill(builder);
				SetChanged();
			}
			return;
		}
		Value value = new Value();
		value.Fill(builder);
		Holder.Values.Add(key, value);
		SetChanged();
	}

	public void ApplyHook(string key, Action preparation, Func<bool> additionalCondition, bool ignoreKey = false)
	{
		// Short-circuit order: a solved key with ignoreKey false never evaluates
		// additionalCondition, and preparation runs only when both parts pass.
		if ((ignoreKey || !IsSolved(key)) && additionalCondition())
		{
			preparation();
		}
	}

	private Value getValue(string key)
	{
		if (!ContainsKey(key))
		{
			RegisterKey(key, ValueBuilder.Create(), buildEvenIfThere: false);
		}
		return Holder.Values[key];
	}

	public bool ContainsKey(string key)
	{
		return Holder.Values.ContainsKey(key);
	}

	public void ResetKey(string key)
	{
		if (getValue(key).Reset())
		{
			SetChanged();
		}
	}

	public void ResetAll()
	{
		// Marks the table changed even if no key could be reset.
		foreach (Value value in Holder.Values.Values)
		{
			value.Reset();
		}
		SetChanged();
	}

	public bool IsSolved(string key)
	{
		if (IgnoreTutorials)
		{
			return true;
		}
		return getValue(key).Solved;
	}

	/// <summary>
	/// Order on a first solve: event subscribers, then newlySolved, then the save flag; an already
	/// solved key triggers none of these.
	/// </summary>
	public void Solve(string key, Action newlySolved = null)
	{
		if (getValue(key).Solve())
		{
			if (this.OnSolved != null)
			{
				this.OnSolved(key);
			}
			if (newlySolved != null)
			{
				newlySolved();
			}
			SetChanged();
		}
	}

	public void SetChanged()
	{
		m_changed = true;
	}

	private void write()
	{
		JsonSerializer jsonSerializer = new JsonSerializer();
		// Overwrites the whole progress file with the current table.
		using (StreamWriter textWriter = new StreamWriter(Application.persistentDataPath + "/TutorialProgress.dat"))
		{
			using (JsonWriter jsonWriter = new JsonTextWriter(textWriter))
			{
				jsonSerializer.Serialize(jsonWriter, m_valueHolder);
			}
		}
	}

	private void read()
	{
		string path = Application.persistentDataPath + "/TutorialProgress.dat";
		if (!File.Exists(path))
		{
			// A missing file gives an empty table, so every key starts unsolved.
			m_valueHolder = new ValueHolder();
			return;
		}
		using (StreamReader streamReader = new StreamReader(path))
		{
			string value = streamReader.ReadToEnd();
			m_valueHolder = JsonConvert.DeserializeObject<ValueHolder>(value);
		}
	}
}
