// Stand-in for PathologicalGames' PoolManager: named pools that reuse despawned instances of a prefab.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    /// <summary>Registers itself in PoolManager.Pools under poolName when it wakes.</summary>
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "p";
        private readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();
        private readonly List<Transform> despawned = new List<Transform>();

        private void Awake()
        {
            PoolManager.Pools[poolName] = this;
        }

        private void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out SpawnPool pool) && pool == this) PoolManager.Pools.Remove(poolName);
        }

        /// <summary>Reuses a despawned instance of the prefab, or makes one, and activates it there.</summary>
        public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            Transform t = despawned.Find(d => d != null && prefabOf[d] == prefab);
            if (t != null) despawned.Remove(t);
            else
            {
                // New instances get no parent here, unlike PathologicalGames' SpawnPool, which by
                // default places spawned instances under the pool's own group transform.
                t = Instantiate(prefab, position, rotation).transform;
                prefabOf[t] = prefab;
            }
            t.position = position;
            t.rotation = rotation;
            t.gameObject.SetActive(true);
            return t;
        }

        public void Despawn(Transform instance)
        {
            if (!IsSpawned(instance)) return;
            despawned.Add(instance);
            instance.gameObject.SetActive(false);
        }

        public bool IsSpawned(Transform instance)
        {
            return instance != null && prefabOf.ContainsKey(instance) && !despawned.Contains(instance);
        }
    }
}
