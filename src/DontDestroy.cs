using UnityEngine;

/// <summary>
/// Marks an object kept across scene changes: its root is not unloaded, and UIRootManager moves
/// marked children of the old UI root to the new one.
/// </summary>
public class DontDestroy : MonoBehaviour
{
	private void Awake()
	{
		DontDestroyOnLoad(transform.root.gameObject);
	}
}
