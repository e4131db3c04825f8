/*
 * Scroll-list card for one adventure chapter. SetData picks one of three cards: an unreleased one,
 * a locked one with a black map and an unlock condition, or an open one with a white map, name and
 * star count. It then marks the current chapter and leaves the card unfocused. SetFocus,
 * PlayAct_Select and PlayUnlockAct are called from outside to play the focus tweens, click scale
 * and unlock act. Clicks are reported as open or locked events carrying dataID. Awake prepares the
 * condition text and the collider origin that later calls rely on.
 */
using System.Collections;
using UnityEngine;

public class ItemStageWorld : ScrollViewItemBase
{
	[SerializeField]
	private GameObject		ready;

	[SerializeField]
	private GameObject		condition;

	[SerializeField]
	private GameObject		curChapterMarkWhenFocus;

	[SerializeField]
	private GameObject		curChapterMarkWhenFocusOut;

	[SerializeField]
	private Transform		pivot;

	[SerializeField]
	private UITexture		textureMap;

	[SerializeField]
	private UILabel			nameLabel;

	[SerializeField]
	private UILabel			lblChapterName;

	[SerializeField]
	private GameObject		starObj;

	[SerializeField]
	private UILabel			starNumLabel;

	[SerializeField]
	private GameObject		lockObj;

	[SerializeField]
	private BoxCollider		coll;

	[SerializeField]
	private StageWorldUnlockActor	unlockActor;

	[SerializeField]
	private GameObject		objItemInfo;

	[SerializeField]
	private TweenScale		tweenScaleForFocus;

	[SerializeField]
	private TweenAlpha		tweenAlphaForFocus;

	[SerializeField]
	private TweenScale		tweenScaleClick;

	[SerializeField]
	private UILabel			conditionText;

	[SerializeField]
	private GameObject		notReady; // NOT ::scroll-view model::

	[SerializeField]
	private GameObject		chapterNotReady; // NOT ::scroll-view model::

	[SerializeField]
	private Transform		pivotNotReady; // NOT ::scroll-view model::

    [SerializeField]
    private GameObject		vfxSelect;




	/// <summary>
	/// Denominator of the star label, so 12 earned stars read "12 / 30".
	/// </summary>
	readonly int	MAX_STAR	= 30;

	Data	realData;

    Material	grayMaterial;

	Vector3		colliderOriginCenter = Vector3.zero;




	public override void SetData(DataBase _data)
	{
		base.SetData(_data);

		realData	= _data as Data;

		// All three roots are hidden first, so a card switching between states keeps no stale root
		// visible.
		ready.SetActive(false);
		notReady.SetActive(false);
		chapterNotReady.SetActive(false);

		// Unreleased chapters skip the map, name, condition, current mark and focus setup, and
		// GetScaleTarget then returns pivotNotReady.
		if (realData.notReady) {
			notReady.SetActive(true);
			lockObj.SetActive(false);
			starObj.SetActive(false);

			chapterNotReady.SetActive(true); // 스테이지 맵 리스트 초기화 단계에서 챕터가 미출시 해당 챕터 선택 오류 처리

			return;
		}

		ready.SetActive(true);
		// The lock mark and the star count are never shown together.
		lockObj.SetActive(!realData.open);
		starObj.SetActive(realData.open);

		ResourceUtil.SetTexture(textureMap, PrefabUtil.GetAdventureWorldImg(realData.chapterID), "lobbykit/adventure");

		if (realData.open) {
			SetChapterName();
			SetStarNum();
			textureMap.color = Color.white;
		} else {
			SetChapterName();
			// A locked chapter still loads its map texture, tinted black.
			textureMap.color = Color.black;
		}

		SetCondition();
		SetCurChapter();
		// Every card starts unfocused, which also decides whether the out-of-focus current-chapter
		// mark shows.
		SetFocus(false);
	}

	public override Transform GetScaleTarget()
	{
		if (realData.notReady) {
			return pivotNotReady;
		} else {
			return pivot; // 스크롤뷰에 올라가는 오브젝트 ::
		}
	}

	public bool IsSame(int _chapterID)
	{
		return realData.chapterID == _chapterID;
	}

	public void PlayUnlockAct(System.Action _onEnd)
	{
		unlockActor.gameObject.SetActive(true);

		// 밑에 스테이지 커튼 연출하기 전까지 기다린다.
		float	delay	= 0.5f;

		// The 0.5-second delay goes to the unlock actor, which calls _onEnd when it finishes.
		unlockActor.Play(delay, _onEnd);
	}

	public void SetFocus(bool _focus)
	{
		NGUITools.SetActive(objItemInfo, _focus);

		if (_focus) {
			// Both tweens are reset before playing, so focusing again restarts them from the
			// beginning.
			tweenScaleForFocus.ResetToBeginning();
			tweenScaleForFocus.PlayForward();

			tweenAlphaForFocus.ResetToBeginning();
			tweenAlphaForFocus.PlayForward();
		}

		// This mark shows only on the current chapter while it is unfocused; SetCurChapter handles
		// the in-focus mark.
		curChapterMarkWhenFocusOut.SetActive(!_focus && IsCurChapter());
	}

	public void PlayAct_Select(System.Action _onEnd)
	{
		// SetOnFinished replaces any earlier finish callback, so only the latest _onEnd runs.
		tweenScaleClick.SetOnFinished(() => { _onEnd(); });
		tweenScaleClick.ResetToBeginning();
		tweenScaleClick.PlayForward();

		vfxSelect.SetActive(true);
	}

	public int GetChapterID()
	{
		return realData.chapterID;
	}

    protected override void MoveVisual(float _moveX)
    {
        base.MoveVisual(_moveX);

		float newX	= colliderOriginCenter.x + _moveX;
		// Offsets from the centre saved in Awake, so repeated moves do not add up.
		coll.center	= new Vector3(newX, colliderOriginCenter.y, colliderOriginCenter.z);
    }






	void Awake()
	{
		unlockActor.gameObject.SetActive(false);
		
		conditionDescBase = Localization2.Get("@AD_0159");

		curChapterMarkWhenFocus.gameObject.SetActive(false);
		curChapterMarkWhenFocusOut.gameObject.SetActive(false);

		// Disabled so the click tween does not run on its own before PlayAct_Select starts it.
		tweenScaleClick.enabled = false;

		colliderOriginCenter = coll.center;
	}

	void OnDestroy()
	{
        if (null != grayMaterial) Destroy(grayMaterial);
	}

	void SetGray()
	{

	}

	void SetChapterName()
	{
		// The chapter number always fills the localized title; the chapter name is shown only when
		// the chapter is open.
		nameLabel.text = string.Format(Localization2.Get("@AD_0404"), realData.chapterID);

        if (realData.open) {
            lblChapterName.gameObject.SetActive(true);
            lblChapterName.text = realData.chapterName;
		} else {
            lblChapterName.gameObject.SetActive(false);
        }
	}

	void SetStarNum()
	{
		starNumLabel.text = string.Format("{0} / {1}", realData.starNum, MAX_STAR);
	}

	string		conditionDescBase = string.Empty;

	void SetCondition()
	{
		if (realData.open) {
			condition.SetActive(false);

		} else {
			condition.SetActive(true);

			// The condition names the previous chapter inside NGUI colour markup, so chapter 4
			// puts "[F3E52C]3[-]" into the localized text.
			string	chapName	= "[F3E52C]" + (realData.chapterID - 1) + "[-]";
			string	cond		= string.Format(conditionDescBase, chapName);

			conditionText.text	= cond;
		}
	}

	void SetCurChapter()
	{
		NGUITools.SetActive(curChapterMarkWhenFocus, IsCurChapter());
	}

	bool IsCurChapter()
	{
		return realData.chapterID == G.chapterId;
	}

	IEnumerator DoAfterDelay(System.Action _do, float _delay)
	{
		yield return new WaitForSeconds(_delay);
		_do();
	}


	/// <summary>
	/// 아이템 클릭.
	/// </summary>
	void OnClick()
	{
		// Open and locked cards send different events, and both carry dataID rather than
		// chapterID.
		if (realData.open) {
			G.DispatchEvent<EUIEvent>(EventCreator.ClickStageWorldItem(realData.dataID));

		} else {
			G.DispatchEvent<EUIEvent>(EventCreator.ClickStageWorldItemLock(realData.dataID));
		}
	}






	/// <summary>
	/// notReady is checked before open in SetData. starNum is shown only when the chapter is open,
	/// and so is chapterName.
	/// </summary>
	public class Data : DataBase
	{
		public int		chapterID;
		public string	chapterName			= string.Empty;
		public int		starNum;
		public bool		open;
		public bool		notReady;

		public Data(int _dataID) : base(_dataID)
		{
		}
	}
}
