using UnityEngine;

/// <summary>
/// Fast Shadow Projector's shadow receiver as this project changed it: a surface that shows the blob
/// shadows while enabled; subclasses register themselves in OnInit.
/// </summary>
public class ShadowReceiver : MonoBehaviour
{
	void Start()
	{
		OnInit();
	}

	protected virtual void OnInit()
	{
	}
}
