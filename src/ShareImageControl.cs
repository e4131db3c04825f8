// Takes the picture to share from a result screen: when the screen asks (TAKE_SHARE_IMAGE), or at share time.
using UnityEngine;

public class ShareImageControl : MonoBehaviour
{
	[SerializeField] private SnapShotMaker snapShotMaker = null;

	private Texture2D image = null;

	public Texture2D GetImage()
	{
		if (null == image)
		{
			image = snapShotMaker.Make();
		}
		return image;
	}

	void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.TAKE_SHARE_IMAGE, OnTakeShareImage);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.TAKE_SHARE_IMAGE, OnTakeShareImage);
		}
		if (null != image)
		{
			Destroy(image);
		}
	}

	void OnTakeShareImage(EUIEvent _e)
	{
		if (null != image)
		{
			Destroy(image);
		}
		image = snapShotMaker.Make();
	}
}
