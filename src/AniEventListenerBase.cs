using UnityEngine;

/// <summary>
/// Base of the receivers of animation events: the Animation they listen to is on the same object.
/// </summary>
public class AniEventListenerBase : MonoBehaviour
{
	protected Animation anim;

	protected virtual void Awake()
	{
		anim = GetComponent<Animation>();
	}
}
