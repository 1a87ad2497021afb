using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Priberen.MobileFramework
{
	/// <summary>
	/// A named store of DataObjects by key, kept in the file "&lt;name&gt;.json" under
	/// Application.persistentDataPath. The JSON carries the concrete type of every value, so values
	/// come back as the types they were stored as.
	/// </summary>
	public class LocalDataObject
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto,
			ContractResolver = new StoredObjectResolver()
		};

		readonly string m_path;
		Dictionary<string, DataObject> m_values = new Dictionary<string, DataObject>();

		public LocalDataObject(string name)
		{
			m_path = Path.Combine(Application.persistentDataPath, name + ".json");
			if (File.Exists(m_path))
			{
				m_values = JsonConvert.DeserializeObject<Dictionary<string, DataObject>>(File.ReadAllText(m_path), Settings)
					?? new Dictionary<string, DataObject>();
			}
		}

		public bool HasValue(string key)
		{
			return m_values.ContainsKey(key);
		}

		/// <summary>
		/// Null when nothing is stored under the key.
		/// </summary>
		public DataObject GetValue(string key)
		{
			DataObject value;
			return m_values.TryGetValue(key, out value) ? value : null;
		}

		public void SetValue(string key, DataObject value)
		{
			m_values[key] = value;
		}

		public DataObjectList GetListValue(string key)
		{
			return GetValue(key) as DataObjectList;
		}

		public void AddListValue(string key, DataObject value)
		{
			DataObjectList list = GetListValue(key);
			if (list == null)
			{
				list = new DataObjectList();
				m_values[key] = list;
			}
			list.elements.Add(value);
		}

		public int GetListLength(string key)
		{
			DataObjectList list = GetListValue(key);
			return list != null ? list.elements.Count : 0;
		}

		public void ClearList(string key)
		{
			DataObjectList list = GetListValue(key);
			if (list != null)
			{
				list.elements.Clear();
			}
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_path));
			File.WriteAllText(m_path, JsonConvert.SerializeObject(m_values, Formatting.None, Settings));
		}

		/// <summary>
		/// A stored object whose class has no parameterless constructor is rebuilt from its fields
		/// alone: its constructor is not run again on loading. A member that can't be set back (a
		/// computed property) is neither stored nor read.
		/// </summary>
		class StoredObjectResolver : DefaultContractResolver
		{
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
				{
					contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				}
				return contract;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Ignored |= !property.Writable;
				return property;
			}
		}
	}
}
