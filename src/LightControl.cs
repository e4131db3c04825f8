using System.Collections;
using UnityEngine;

/// <summary>
/// Scene lighting: puts the ambient light back to the default after the intro or a result screen.
/// </summary>
public class LightControl : SingletonMB<LightControl>
{
	private const float TWEEN_TIME = 0.5f;

	private static readonly Color DEFAULT_AMBIENT = ColorUtil.GetColor(0x83, 0x83, 0x83);

	public void SetDefaultLight()
	{
		StopAllCoroutines();
		RenderSettings.ambientLight = DEFAULT_AMBIENT;
	}

	public void SetDefaultLightByTween()
	{
		StopAllCoroutines();
		StartCoroutine(TweenAmbient(RenderSettings.ambientLight));
	}

	private IEnumerator TweenAmbient(Color _from)
	{
		for (float t = 0f; t < TWEEN_TIME; t += Time.deltaTime)
		{
			RenderSettings.ambientLight = Color.Lerp(_from, DEFAULT_AMBIENT, t / TWEEN_TIME);
			yield return null;
		}
		RenderSettings.ambientLight = DEFAULT_AMBIENT;
	}
}
