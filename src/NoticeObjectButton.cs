// A lobby prop button with a "new" badge: its "Show_New" child shows while the count event of the subclass is above zero.
using UnityEngine;

public abstract class NoticeObjectButton : ObjectButton
{
	private GameObject newMark;

	protected abstract CubieEventType GetNoticeEventType();

	void Awake()
	{
		Transform _mark = transform.FindChild("Show_New");
		if (null != _mark)
		{
			newMark = _mark.gameObject;
			newMark.SetActive(false);
		}
		G.ED.AddEventListener<EUIEvent>(GetNoticeEventType(), OnNotice);
	}

	void OnDestroy()
	{
		if (null != G.ED)
		{
			G.ED.RemoveEventListener<EUIEvent>(GetNoticeEventType(), OnNotice);
		}
	}

	void OnNotice(EUIEvent _e)
	{
		if (null != newMark)
		{
			newMark.SetActive(0 < _e.num);
		}
	}
}
