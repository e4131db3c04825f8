// The share popup of a result screen: the picture taken, and a button that hands it to the device's share sheet.
using UnityEngine;

public class PanelSnapShotView : BasePanel
{
	[SerializeField] private UITexture texImage = null;
	[SerializeField] private UIButton btnShare = null;
	[SerializeField] private UIButton btnClose = null;

	private Texture2D image;
	private string gamePlace;

	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init(string _gamePlace, ShareImageControl _shareImageControl)
	{
		gamePlace = _gamePlace;
		image = _shareImageControl.GetImage();
		texImage.mainTexture = image;
		EventDelegate.Set(btnShare.onClick, OnClick_Share);
		EventDelegate.Set(btnClose.onClick, Close);
	}

	void OnClick_Share()
	{
		SingletonMB<ImageShareManager>.instance.Share(image, string.Format(Localization2.Get("@AD_0144"), gamePlace));
	}
}
