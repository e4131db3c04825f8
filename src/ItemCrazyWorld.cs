// Scroll-list card for one crazy chapter (twin of ItemStageWorld): an unreleased card, or the chapter's
// cube picture, name and state (to play / cleared). Clicks are reported with the card's dataID.
using UnityEngine;

public class ItemCrazyWorld : ScrollViewItemBase
{
	[SerializeField] private GameObject ready;
	[SerializeField] private GameObject notReady;
	[SerializeField] private Transform pivot;
	[SerializeField] private Transform pivotNotReady;
	[SerializeField] private UITexture textureCube;
	[SerializeField] private UILabel lblChapterName;
	[SerializeField] private GameObject clearMark;
	[SerializeField] private GameObject curChapterMark;
	[SerializeField] private BoxCollider coll;
	[SerializeField] private TweenScale tweenScaleForFocus;
	[SerializeField] private TweenScale tweenScaleClick;
	[SerializeField] private GameObject vfxSelect;

	Data realData;
	Vector3 colliderOriginCenter = Vector3.zero;

	/// <summary>
	/// Casts the data to this card's Data. For an unreleased card it returns after switching the
	/// two roots, so the picture, name and marks are left as they were and only the locked look is
	/// shown.
	/// </summary>
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		realData = _data as Data;

		ready.SetActive(!realData.notReady);
		notReady.SetActive(realData.notReady);
		if (realData.notReady)
			return;

		ResourceUtil.SetTexture(textureCube, PrefabUtil.GetCrazyWorldImg(realData.chapterID), "lobbykit/crazy");
		lblChapterName.text = realData.chapterName;
		clearMark.SetActive(CrazyChapterState.Clear == realData.state);
		// The current-chapter mark shows only on the card whose chapterID equals G.LOBBY_CRA.id.
		curChapterMark.SetActive(realData.chapterID == G.LOBBY_CRA.id);
		SetFocus(false);
	}

	/// <summary>
	/// The scale target follows whichever root is shown, so the scroll view scales the pivot of the
	/// visible card.
	/// </summary>
	public override Transform GetScaleTarget()
	{
		return realData.notReady ? pivotNotReady : pivot;
	}

	/// <summary>
	/// Only true does anything: it replays the focus tween from its start. False leaves the scale
	/// as it is, so the call in SetData changes nothing.
	/// </summary>
	public void SetFocus(bool _focus)
	{
		if (_focus)
		{
			tweenScaleForFocus.ResetToBeginning();
			tweenScaleForFocus.PlayForward();
		}
	}

	/// <summary>
	/// The finish callback is set before the tween restarts, so _onEnd runs when this click scale
	/// ends. The select effect is switched on here and only switched off in Awake.
	/// </summary>
	public void PlayAct_Select(System.Action _onEnd)
	{
		tweenScaleClick.SetOnFinished(() => { _onEnd(); });
		tweenScaleClick.ResetToBeginning();
		tweenScaleClick.PlayForward();
		vfxSelect.SetActive(true);
	}

	public int GetChapterID()
	{
		return realData.chapterID;
	}

	/// <summary>
	/// The collider centre moves by the same x offset as the visual, so the clickable area stays
	/// over the card. The offset is taken from the centre saved in Awake, not added up: a saved x
	/// of 0.5 and a move of 2 give 2.5.
	/// </summary>
	protected override void MoveVisual(float _moveX)
	{
		base.MoveVisual(_moveX);
		coll.center = new Vector3(colliderOriginCenter.x + _moveX, colliderOriginCenter.y, colliderOriginCenter.z);
	}

	/// <summary>
	/// The click tween is disabled so it waits for PlayAct_Select. The collider centre is saved
	/// before any MoveVisual shifts it.
	/// </summary>
	void Awake()
	{
		tweenScaleClick.enabled = false;
		vfxSelect.SetActive(false);
		colliderOriginCenter = coll.center;
	}

	void OnClick()
	{
		// the unreleased card can be centered but not entered
		if (realData.notReady)
		{
			G.DispatchEvent<EUIEvent>(EventCreator.ClickCrazyWorldItemLock(realData.dataID));
		}
		else
		{
			G.DispatchEvent<EUIEvent>(EventCreator.ClickCrazyWorldItem(realData.dataID));
		}
	}

	public class Data : DataBase
	{
		public int chapterID;
		public string chapterName = string.Empty;
		public CrazyChapterState state;
		public bool notReady;

		public Data(int _dataID) : base(_dataID)
		{
		}
	}
}
