using UnityEngine;

/// <summary>
/// Toggle sign: its targets start shown (isOn) or hidden and switch each time the car passes.
/// </summary>
public class SignTriggerToggle : SignBase
{
	public bool isOn = true;
	[System.NonSerialized]
	public GameObject[] targetList = new GameObject[0];

	public void InitTriggerTargets()
	{
		Apply();
	}

	public override void OnCarEnter(CarControl _car)
	{
		if (!_car.isActor)
			return;
		isOn = !isOn;
		Apply();
	}

	void Apply()
	{
		foreach (GameObject go in targetList)
			if (go != null) go.SetActive(isOn);
	}
}
