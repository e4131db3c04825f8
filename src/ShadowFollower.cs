using UnityEngine;

/// <summary>
/// Keeps an obstacle's blob shadow under it: follows the parent on x/z and stays at its own height.
/// </summary>
public class ShadowFollower : MonoBehaviour
{
	Vector3 offset;
	float height;

	void Start()
	{
		height = transform.position.y;
		if (transform.parent != null)
			offset = transform.position - transform.parent.position;
	}

	void LateUpdate()
	{
		if (transform.parent == null)
			return;
		Vector3 p = transform.parent.position + offset;
		p.y = height;
		transform.position = p;
	}
}
