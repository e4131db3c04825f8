/*
 * Fills one PvP result row for a user with the car, lap time, clear marker and a marker for the
 * local player.
 */
using UnityEngine;

public class WidPvpResultUser : MonoBehaviour 
{
	public UITexture texCar;
	public UILabel lblTime;
    public UIWidget[] widClear;
	public UITexture texFace;
	public UILabel lblName;
	public UISprite sprMe;

	public void Init(int _rank, int _limit, float _lapTime, DUser _info)
	{
		ResourceUtil.SetTexture(texCar, PrefabUtil.GetCarImg(_info.carMid), "image/car");

		lblTime.text = _lapTime == 0 ? "--:--:--" : TimeUtil.ConvertLapTime(_lapTime);

		// Passes index 1 when the rank is within the limit, for example rank 3 with limit 4, and 0
		// otherwise.
		NguiUtil.ToggleItems(widClear, _rank <= _limit ? 1 : 0, true);
		
		lblName.text = _info.name;
		NGUITools.SetActive(sprMe.gameObject, _info.uid == G.ME.uid);
	}
}
