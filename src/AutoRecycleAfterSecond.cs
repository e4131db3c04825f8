using UnityEngine;

/// <summary>
/// Gives a pooled effect back to the pool `second` seconds after it was spawned; disabled, it stays.
/// </summary>
public class AutoRecycleAfterSecond : MonoBehaviour
{
	public float second = 1f;

	float elapsed;

	void OnEnable()
	{
		elapsed = 0f;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= second)
			gameObject.Recycle();
	}
}
