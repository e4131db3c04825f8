using UnityEngine;

/// <summary>
/// Fast Shadow Projector's shadow caster as this project changed it: ShadowReceiverControl switches
/// the blob shadow with SetEnable/SetDisable and asks whether the model is on screen.
/// </summary>
public class ShadowProjector : MonoBehaviour
{
	public bool shadowEnabled = true;

	public void SetEnable()
	{
		shadowEnabled = true;
	}

	public void SetDisable()
	{
		shadowEnabled = false;
	}

	public bool IsModelVisible()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
			if (r.isVisible)
				return true;
		return false;
	}
}
