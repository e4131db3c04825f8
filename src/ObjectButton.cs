// A 3D lobby prop that works as a button: the lobby managers forward raycast presses and clicks to it,
// and an optional 2D NGUI twin is kept over the prop on screen and clicks it too.
using System;
using UnityEngine;

public class ObjectButton : MonoBehaviour
{
	private UIButton btn2D;
	private Vector2 offset;
	private Camera cam;
	private Action onClick = () => { };
	private Vector3 originScale;

	public void Init(UIButton _btn2D, Camera _cam, Action _onClick)
	{
		Init(_btn2D, Vector2.zero, _cam, _onClick);
	}

	public void Init(UIButton _btn2D, Vector2 _offset, Camera _cam, Action _onClick)
	{
		btn2D = _btn2D;
		offset = _offset;
		cam = _cam;
		onClick = _onClick;
		originScale = transform.localScale;

		if (null != btn2D)
		{
			EventDelegate.Set(btn2D.onClick, OnClick);
		}
		UpdateBtn2DPos();
	}

	/// The prop shrinks a little while it is held down.
	public void OnPress(bool _isDown)
	{
		transform.localScale = _isDown ? originScale * 0.9f : originScale;
	}

	public void OnClick()
	{
		transform.localScale = originScale;
		G.DispatchEvent(EventCreator.ClickObjectButton());
		// a LobbyBtnAnimation on the prop plays its click clip
		BroadcastMessage("PlayClick", SendMessageOptions.DontRequireReceiver);
		onClick();
	}

	/// Shows or hides the 2D twin with the lobby area the prop belongs to.
	public virtual void SetActive(bool _enabled)
	{
		if (null != btn2D)
		{
			btn2D.gameObject.SetActive(_enabled);
		}
	}

	void LateUpdate()
	{
		UpdateBtn2DPos();
	}

	// Puts the 2D twin over the prop's screen position, moved by offset (UI pixels).
	void UpdateBtn2DPos()
	{
		if (null == btn2D || null == cam || !btn2D.gameObject.activeInHierarchy)
		{
			return;
		}
		Vector3 _scnPos = cam.WorldToScreenPoint(transform.position);
		_scnPos.z = 0f;
		Transform _btnTF = btn2D.transform;
		float _z = _btnTF.position.z;
		Vector3 _pos = UICamera.mainCamera.ScreenToWorldPoint(_scnPos);
		_pos.z = _z;
		_btnTF.position = _pos;
		_btnTF.localPosition = new Vector3(_btnTF.localPosition.x + offset.x, _btnTF.localPosition.y + offset.y, _btnTF.localPosition.z);
	}
}
