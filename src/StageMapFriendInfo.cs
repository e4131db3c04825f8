// A name tag with the profile picture of a user, kept over a 3D pivot of the lobby map (top rankers on the race podium).
using UnityEngine;

public class StageMapFriendInfo : MonoBehaviour
{
	[SerializeField] private UILabel lblName = null;
	[SerializeField] private ProfilePictureSetter pictureSetter = null;

	private Camera uiCam;
	private Camera targetCam;
	private Transform pivot;

	/// _uiCam may be null: the NGUI camera is used then.
	public void Init(Camera _uiCam, DUser _user, Transform _pivot, Camera _targetCam)
	{
		uiCam = (null != _uiCam) ? _uiCam : UICamera.mainCamera;
		targetCam = _targetCam;
		pivot = _pivot;

		lblName.text = _user.name;
		pictureSetter.Set(_user);
		UpdatePos();
	}

	void LateUpdate()
	{
		UpdatePos();
	}

	void UpdatePos()
	{
		if (null == pivot || null == targetCam)
			return;
		Vector3 _scnPos = targetCam.WorldToScreenPoint(pivot.position);
		_scnPos.z = 0f;
		Vector3 _pos = uiCam.ScreenToWorldPoint(_scnPos);
		_pos.z = transform.position.z;
		transform.position = _pos;
	}
}
