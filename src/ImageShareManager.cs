using UnityEngine;

/// <summary>
/// SNS投稿機能を提供するマネージャー
/// </summary>
public class ImageShareManager : SingletonMB<ImageShareManager>
{
	private ImageShareBase imageShare;

	public void Share(Texture2D _image, string _msg)
	{
		this.imageShare.Share(_image, _msg);
	}

	private void Awake()
	{
#if UNITY_EDITOR
		this.imageShare = new ImageShareEditor ();
#elif UNITY_IOS
		this.imageShare = new ImageShareIOS ();
#else
		this.imageShare = new ImageShareAndroid ();
#endif
	}
}
