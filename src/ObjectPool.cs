using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of inactive copies per prefab, kept under this object (SingletonMB, so it survives scene
/// changes; AllClear empties it when a scene starts). Used through ObjectPoolExtensions.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	private Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
	private Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();

	private static ObjectPool instance
	{
		get { return SingletonMB<ObjectPool>.instance; }
	}

	/// <summary>
	/// Makes the prefab's pool with _size copies, unless it has one.
	/// </summary>
	public static void CreatePool(GameObject _prefab, int _size)
	{
		if (_prefab != null && !instance.pooledObjects.ContainsKey(_prefab))
			Fill(_prefab, _size);
	}

	/// <summary>
	/// Sound pools are shared by the sound repositories: the pool grows to at least _size copies.
	/// </summary>
	public static void CreatePool_Sound(GameObject _prefab, int _size)
	{
		if (_prefab != null)
			Fill(_prefab, _size);
	}

	/// <summary>
	/// A copy from the prefab's pool (a new one when the pool is empty or there is none), active
	/// under the parent at its origin.
	/// </summary>
	public static GameObject Spawn(GameObject _prefab, Transform _parent)
	{
		ObjectPool pool = instance;
		List<GameObject> list;
		GameObject obj = null;
		bool pooled = pool.pooledObjects.TryGetValue(_prefab, out list);
		while (pooled && obj == null && list.Count > 0)
		{
			obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
		}

		if (obj == null)
			obj = NewCopy(_prefab);
		if (pooled)
			pool.spawnedObjects[obj] = _prefab;

		obj.transform.parent = _parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Puts a spawned copy back in its pool; an object from no pool is destroyed.
	/// </summary>
	public static void Recycle(GameObject _obj)
	{
		ObjectPool pool = instance;
		GameObject prefab;
		if (pool.spawnedObjects.TryGetValue(_obj, out prefab) && pool.pooledObjects.ContainsKey(prefab))
		{
			pool.spawnedObjects.Remove(_obj);
			pool.pooledObjects[prefab].Add(_obj);
			_obj.transform.parent = pool.transform;
			_obj.SetActive(false);
		}
		else
		{
			pool.spawnedObjects.Remove(_obj);
			Destroy(_obj);
		}
	}

	public static void RecycleAfter(GameObject _obj, float _delay)
	{
		instance.StartCoroutine(instance.DoRecycleAfter(_obj, _delay));
	}

	/// <summary>
	/// Destroys every pooled copy and forgets all pools.
	/// </summary>
	public static void AllClear()
	{
		ObjectPool pool = instance;
		foreach (List<GameObject> list in pool.pooledObjects.Values)
		{
			foreach (GameObject obj in list)
			{
				if (obj != null) Destroy(obj);
			}
		}
		pool.pooledObjects.Clear();
		pool.spawnedObjects.Clear();
		pool.StopAllCoroutines();
	}

	private static void Fill(GameObject _prefab, int _size)
	{
		ObjectPool pool = instance;
		List<GameObject> list;
		if (!pool.pooledObjects.TryGetValue(_prefab, out list))
		{
			list = new List<GameObject>();
			pool.pooledObjects.Add(_prefab, list);
		}

		while (list.Count < _size)
		{
			GameObject obj = NewCopy(_prefab);
			obj.transform.parent = pool.transform;
			obj.SetActive(false);
			list.Add(obj);
		}
	}

	// Copies keep the prefab's name.
	private static GameObject NewCopy(GameObject _prefab)
	{
		GameObject obj = Instantiate(_prefab);
		obj.name = _prefab.name;
		return obj;
	}

	private IEnumerator DoRecycleAfter(GameObject _obj, float _delay)
	{
		yield return new WaitForSeconds(_delay);

		if (_obj != null && _obj.activeSelf)
			Recycle(_obj);
	}
}
