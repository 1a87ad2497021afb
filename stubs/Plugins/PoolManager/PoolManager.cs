// Stands in for PoolManager (Path-o-logical Games): PoolManager.Pools and SpawnPool. A SpawnPool registers itself
// under its poolName (or its object's name without "Pool") when it wakes; Spawn reuses a despawned instance of the
// prefab or instantiates a new one, Despawn (at once or after some seconds) deactivates the instance and takes it
// back under the pool (or the given parent). Instances hear OnSpawned/OnDespawned messages.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		private readonly Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string key]
		{
			get
			{
				SpawnPool pool;
				if (!m_pools.TryGetValue(key, out pool) || pool == null)
					throw new KeyNotFoundException("A Pool with the name '" + key + "' not found.");
				return pool;
			}
		}

		internal void Add(SpawnPool pool)
		{
			SpawnPool old;
			if (m_pools.TryGetValue(pool.poolName, out old) && old != null && old != pool)
			{
				Debug.LogError("A pool with the name '" + pool.poolName + "' already exists.");
				return;
			}
			m_pools[pool.poolName] = pool;
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool old;
			if (m_pools.TryGetValue(pool.poolName, out old) && old == pool) m_pools.Remove(pool.poolName);
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		private readonly Dictionary<Transform, List<Transform>> m_despawned = new Dictionary<Transform, List<Transform>>();
		private readonly Dictionary<Transform, Transform> m_spawned = new Dictionary<Transform, Transform>();

		private void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "");
			PoolManager.Pools.Add(this);
		}

		private void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		public bool IsSpawned(Transform instance)
		{
			return instance != null && m_spawned.ContainsKey(instance);
		}

		public Transform Spawn(Transform prefab)
		{
			return Spawn(prefab, null);
		}

		public Transform Spawn(Transform prefab, Transform parent)
		{
			List<Transform> free;
			if (!m_despawned.TryGetValue(prefab, out free)) m_despawned[prefab] = free = new List<Transform>();
			free.RemoveAll(t => t == null);

			Transform inst;
			if (free.Count > 0)
			{
				inst = free[0];
				free.RemoveAt(0);
			}
			else
			{
				inst = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
				inst.name = prefab.name + (m_spawned.Count + 1).ToString("000");
			}
			m_spawned[inst] = prefab;
			inst.parent = (parent != null) ? parent : transform;
			inst.position = prefab.position;
			inst.rotation = prefab.rotation;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			Despawn(instance, transform);
		}

		public void Despawn(Transform instance, Transform parent)
		{
			Transform prefab;
			if (instance == null || !m_spawned.TryGetValue(instance, out prefab))
			{
				Debug.LogWarning("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " is not spawned from this pool.");
				return;
			}
			m_spawned.Remove(instance);
			m_despawned[prefab].Add(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			instance.parent = (parent != null) ? parent : transform;
		}

		public void Despawn(Transform instance, float seconds)
		{
			Despawn(instance, seconds, transform);
		}

		public void Despawn(Transform instance, float seconds, Transform parent)
		{
			StartCoroutine(DespawnAfter(instance, seconds, parent));
		}

		// Despawns once the time is up, unless the instance was despawned in the meantime.
		private IEnumerator DespawnAfter(Transform instance, float seconds, Transform parent)
		{
			GameObject go = instance.gameObject;
			float timer = 0f;
			while (timer < seconds)
			{
				yield return null;
				if (go == null || !go.activeInHierarchy) yield break;
				timer += Time.deltaTime;
			}
			if (IsSpawned(instance)) Despawn(instance, parent);
		}
	}
}
