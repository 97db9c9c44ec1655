// Stand-in for PoolManager's SpawnPool: spawns copies of a prefab under the pool, reusing despawned ones, with OnSpawned/OnDespawned messages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnPool : MonoBehaviour
{
	readonly List<Transform> _spawned = new List<Transform>();
	readonly List<Transform> _despawned = new List<Transform>();
	readonly Dictionary<Transform, Transform> _prefabOf = new Dictionary<Transform, Transform>();

	public Transform Spawn(Transform prefab)
	{
		Transform t = _despawned.Find(d => d != null && _prefabOf[d] == prefab);
		if (t != null) _despawned.Remove(t);
		else
		{
			t = Object.Instantiate(prefab);
			t.name += (_prefabOf.Values.Count(p => p == prefab) + 1).ToString("000");
			_prefabOf[t] = prefab;
		}
		t.parent = transform;
		t.localPosition = Vector3.zero;
		t.gameObject.SetActive(true);
		_spawned.Add(t);
		t.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
		return t;
	}

	public void DespawnAll()
	{
		foreach (Transform t in _spawned)
		{
			if (t == null) continue;
			_despawned.Add(t);
			t.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			t.gameObject.SetActive(false);
		}
		_spawned.Clear();
	}
}
