// The spot lights over the result models.
using UnityEngine;

public class ResultLight : MonoBehaviour
{
	[SerializeField] private GameObject[] lights = null;

	public void SetActive(bool _enabled)
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].SetActive(_enabled);
		}
	}
}
