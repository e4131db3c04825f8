/*
 * Lets ObjectPool's static calls be written on the GameObject, as prefab.Spawn() or
 * copy.Recycle(); each passes straight to the method of the same name. Spawn without a parent puts
 * the copy at the scene root.
 */
using UnityEngine;

/// <summary>
/// ObjectPool calls on prefabs and spawned copies.
/// </summary>
public static class ObjectPoolExtensions
{
	public static void CreatePool(this GameObject _prefab, int _size)
	{
		ObjectPool.CreatePool(_prefab, _size);
	}

	public static void CreatePool_Sound(this GameObject _prefab, int _size)
	{
		ObjectPool.CreatePool_Sound(_prefab, _size);
	}

	public static GameObject Spawn(this GameObject _prefab, Transform _parent = null)
	{
		return ObjectPool.Spawn(_prefab, _parent);
	}

	public static void Recycle(this GameObject _obj)
	{
		ObjectPool.Recycle(_obj);
	}

	public static void RecycleAfter(this GameObject _obj, float _delay)
	{
		ObjectPool.RecycleAfter(_obj, _delay);
	}
}
