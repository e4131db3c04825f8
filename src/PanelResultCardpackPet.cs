/*
 * Shows the result of a pet card-pack pull. A timed opening animation plays first, then the cards
 * are revealed one by one, with a marker and label for new cars and pets and a duplicate count for
 * ones already owned. Init parses the rewards after the open tween, fills each card slot, records
 * new cars and pets on G.ME and UserStorage, and wires the buttons. LazyStart runs the animation
 * as Invoke steps that end in OnClick_Skip, which the user can also reach early. OnClick_Skip runs
 * the OpenCards coroutine behind a block popup and shows the Check, Retry and Close buttons when
 * it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The opening animation and the result share one panel. Which of the two scenes, backgrounds and
/// Skip/Close buttons are visible encodes the current stage, and Close reads that state.
/// </summary>
public class PanelResultCardpackPet : BasePanel
{
	//===============================================================================================================//
	// SERIALIZE
	//===============================================================================================================//
	[SerializeField] private UIButton btnRetry;
	[SerializeField] private UIButton btnClose;
	[SerializeField] private UIButton btnSkip;
	[SerializeField] private UIButton btnShare;
	[SerializeField] private UIButton btnGatcha;
	[SerializeField] private SnapShotMaker snapShotMaker;
	[SerializeField] private UIButton btnCheck01;
	[SerializeField] private UIButton btnCheck02;
	[SerializeField] private UIButton btnCheck03;
	/// <summary>
	/// Card slots in reveal order. Their count drives OpenCards, so infos and the sound, label and
	/// new/old marker lists are indexed by the same position and need at least this many entries.
	/// </summary>
	[SerializeField] private List<ItemInfo> rewardInfoList;
	[SerializeField] private List<UILabel> lblBubeList;
	[SerializeField] private List<UILabel> newRewardLabelList;
	[SerializeField] private List<GameObject> newRewardList;
	[SerializeField] private List<GameObject> oldRewardList;

	[SerializeField] private GameObject sceneResult;
	[SerializeField] private GameObject sceneCarGatcha;
	[SerializeField] private UILabel lblName;
	[SerializeField] private GameObject gatScene01;
	[SerializeField] private GameObject gatScene02;
	[SerializeField] private GameObject gatScene02_eff01;
	[SerializeField] private GameObject gatScene02_eff02;
	[SerializeField] private GameObject gatScene02_box;
	[SerializeField] private AudioSource gatchaSound;
	[SerializeField] private AudioSource gatchaSoundEffect;
	[SerializeField] private List<AudioSource> newCardSoundList;
	[SerializeField] private List<AudioSource> oldCardSoundList;
	[SerializeField] private List<AudioSource> cardSoundList;
	[SerializeField] private GameObject bgStart;
	[SerializeField] private GameObject bgEnd;
	[SerializeField] private GameObject bgBlack;
	//===============================================================================================================//
	// MEMBERS
	//===============================================================================================================//
	[NonSerialized] public bool isNew;
	/// <summary>
	/// Parsed rewards in card order. It stays null until the Init callback runs.
	/// </summary>
	private List<DReward> infos;
	/// <summary>
	/// Pet built from the first reward's ext. It is the pet ProcSelect sends and stores on G.ME.
	/// </summary>
	private DPet info;
	/// <summary>
	/// Snapshot texture owned by this panel. It is destroyed before being replaced and again in
	/// OnDestroy.
	/// </summary>
	private Texture2D snapShot;
	private Action<DPet> onSelectGatchaResult = (DPet DPet) => {};
	/// <summary>
	/// Handle of the running OpenCards so that Close and Retry can stop it.
	/// </summary>
	private Coroutine coroutineAct;

	//===============================================================================================================//
	// BASE PANEL
	//===============================================================================================================//

	public override void Close()
	{
		if (btnClose.gameObject.activeSelf)
		{
			if (coroutineAct != null)
			{
				StopCoroutine(coroutineAct);	// 카드 랜더링 중지
			}
			DestroyWithoutTween();

			// 펫뽑기의 경우 위저드 진행 중이면 결과창에서 위치를 옮길 수는 없음
			G.DispatchEvent<EUIEvent>(EventCreator.ClickCloseGatchaResult_Pet());
		}

		if (btnSkip.gameObject.activeSelf)
			OnClick_Skip();
	}

	protected override void InitPanel()
	{
		// Turned off before base.InitPanel because the open tween is driven by the StartTweenDelay
		// call in Init.
		autoStartTween = false;

		EventDelegate.Set(btnSkip.onClick, OnClick_Skip);

		// Registered here and removed in OnDestroy. The event opens the first card's inventory
		// view.
		G.ED.AddEventListener(CubieEventType.CLICK_GATCHA_TUTORIAL_RESULT_PET,
			new EventDispatcher.Listener<EUIEvent>(OnClickGatchaTutorialResult));

		base.InitPanel();
	}

	/// <summary>
	/// Puts the panel into its animation stage: the first gatcha scene, the box and the start and
	/// black backgrounds are visible, while the result scene, all card slots and all markers are
	/// hidden. Init sets Share visibility again once the first card is known.
	/// </summary>
	private void Awake()
	{
		NGUITools.SetActive(btnSkip.gameObject, true);
		NGUITools.SetActive(sceneCarGatcha.gameObject, true);
		NGUITools.SetActive(btnShare.gameObject, isNew);
		NGUITools.SetActive(btnGatcha.gameObject, true);
		NGUITools.SetActive(gatScene01.gameObject, true);
		NGUITools.SetActive(gatScene02.gameObject, false);
		NGUITools.SetActive(gatScene02_eff01.gameObject, false);
		NGUITools.SetActive(gatScene02_eff02.gameObject, false);
		NGUITools.SetActive(gatScene02_box.gameObject, true);
		NGUITools.SetActive(sceneResult.gameObject, false);

		for (int i = 0; i < rewardInfoList.Count; i++)
			NGUITools.SetActive(rewardInfoList[i].gameObject, false);

		for (int i = 0; i < newRewardList.Count; i++)
			NGUITools.SetActive(newRewardList[i], false);

		for (int i = 0; i < oldRewardList.Count; i++)
			NGUITools.SetActive(oldRewardList[i], false);

		NGUITools.SetActive(bgStart.gameObject, true);
		NGUITools.SetActive(bgEnd.gameObject, false);
		NGUITools.SetActive(bgBlack.gameObject, true);
	}

	public void Init(List<object> _json)
	{
		Init(_json, null);
	}

	public void Init(List<object> _json, Action<DPet> _onSelectGatchaResult)
	{
		// Everything below is deferred into this callback, so infos is not filled until the tween
		// delay has passed.
		StartTweenDelay(() => {
			onSelectGatchaResult = _onSelectGatchaResult;

			infos = new List<DReward>();
			// Each _json entry fills the card slot at the same index, so _json cannot have more
			// entries than rewardInfoList.
			for (int i = 0; i < _json.Count; i++)
			{
				DReward info = new DReward(_json[i] as Dictionary<string, object>);
				infos.Add(info);
				rewardInfoList[i].Init(info);
			}

			// the first card is the pull's result: the one Select equips and Share names
			this.info = new DPet(infos[0].ext, true);
			lblName.text = this.info.name;
			isNew = IsNewCard(0);
			NGUITools.SetActive(btnShare.gameObject, isNew);

			for (int i = 0; i < infos.Count; i++)
			{
				DReward _info = infos[i];
				// Only cars and pets with a bube of 0 are added to G.ME and stored as new. A
				// positive bube marks a card already owned (see IsOldCard).
				if (_info.isCar && _info.bube == 0)
				{
					DCar _car = new DCar(_info.ext, true);
					G.ME.AddPurchasedCar(_car);
					UserStorage.SetKey_NewCars(_car.pid);
				}
				else if (_info.isPet && _info.bube == 0)
				{
					DPet _pet = new DPet(_info.ext, true);
					G.ME.AddPurchasedPet(_pet);
					UserStorage.SetKey_NewPets(_pet.pid);
				}
			}

			// Retry, Close and the Check buttons start hidden and are shown only when OpenCards
			// completes.
			InitButtons();
		});
	}

	private void InitButtons()
	{
		EventDelegate.Set(btnRetry.onClick, OnClick_Retry);
		NGUITools.SetActive(btnRetry.gameObject, false);
		EventDelegate.Set(btnClose.onClick, Close);
		NGUITools.SetActive(btnClose.gameObject, false);
		EventDelegate.Set(btnGatcha.onClick, OnClick_Gatcha);
		NGUITools.SetActive(btnCheck01.gameObject, false);
		EventDelegate.Set(btnCheck01.onClick, OnClick_Check01);
		NGUITools.SetActive(btnCheck02.gameObject, false);
		EventDelegate.Set(btnCheck02.onClick, OnClick_Check02);
		NGUITools.SetActive(btnCheck03.gameObject, false);
		EventDelegate.Set(btnCheck03.onClick, OnClick_Check03);
	}

	/// <summary>
	/// Timeline from LazyStart: sound at 0 s, scene swap at 2.3 s, first effect and its sound at
	/// 2.4 s, second effect at 3.3 s, box hidden at 3.7 s, and the result at 4 s.
	/// </summary>
	private void ShowGatchaAni()
	{
		Show01Sound();
		Invoke("Show02", 2.3f);

		Invoke("Show03", 2.4f);
		Invoke("Show04", 3.3f);
		Invoke("Show05", 3.7f);
		Invoke("ShowEnd", 4f);

	}

	private void Show01Sound()
	{
		gatchaSound.Play();
	}

	private void Show02()
	{
		NGUITools.SetActive(gatScene01.gameObject, false);
		NGUITools.SetActive(gatScene02.gameObject, true);
		NGUITools.SetActive(bgStart.gameObject, false);
		NGUITools.SetActive(bgEnd.gameObject, false);
	}

	private void Show03()
	{
		NGUITools.SetActive(gatScene02_eff01.gameObject, true);
		gatchaSoundEffect.Play();
	}
	private void Show04()
	{
		NGUITools.SetActive(gatScene02_eff02.gameObject, true);
	}
	private void Show05()
	{
		NGUITools.SetActive(gatScene02_box.gameObject, false);
	}
	private void Show06()
	{
		NGUITools.SetActive(gatScene02_eff01.gameObject, false);
		NGUITools.SetActive(gatScene02_eff02.gameObject, false);
	}

	/// <summary>
	/// Final step at 4 s. It ends the animation exactly as a user skip would.
	/// </summary>
	private void ShowEnd()
	{
		OnClick_Skip();
	}

	public override void BeforeLazyStart()
	{
		// Paired with FadeInBgm in OnClick_Skip, so the music returns when the result is shown.
		SingletonMB<SoundManager>.instance.FadeOutBgm();
	}

	public override void LazyStart()
	{
		base.LazyStart();
		ShowGatchaAni();
	}

	public override void LazyDestroy()
	{
		// Cancels any Show steps still pending so they do not fire while the panel is being torn
		// down.
		CancelInvoke();
		base.LazyDestroy();
	}

	//===============================================================================================================//
	// SINGLE BUTTON CLICK FUNCTION
	//===============================================================================================================//
	public void OnClick_Skip()
	{
		// Cancels the remaining Show steps, so a manual skip is not followed by the scheduled
		// ones, including ShowEnd calling back into this method.
		CancelInvoke();
		gatchaSound.Stop();		// gatchaSound 하면 계속 나옴
		gatchaSoundEffect.Stop();
		SingletonMB<SoundManager>.instance.FadeInBgm();

		NGUITools.SetActive(btnSkip.gameObject, false);
		NGUITools.SetActive(sceneCarGatcha, false);
		NGUITools.SetActive(sceneResult.gameObject, true);
		NGUITools.SetActive(bgStart.gameObject, false);
		NGUITools.SetActive(bgEnd.gameObject, true);
		NGUITools.SetActive(bgBlack.gameObject, false);

		// 펫뽑기에서 조건만족한 뒤 스킵했을 경우 조건 미체크 예외처리
		if (infos[0].isPet && infos[0].param == 2 && IsNewCard(0))
			TG.Check_FlowTutorial(TG.TUTO_FLOW.guideGatchaPetOpen);
		
		// The block popup keeps input off during the reveal. Only the completion callback closes
		// it, right after Retry, Close and the Check buttons for new cards appear.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        coroutineAct = StartCoroutine(OpenCards(() => {
			NGUITools.SetActive(btnCheck01.gameObject, IsNewCard(0));
			NGUITools.SetActive(btnCheck02.gameObject, IsNewCard(1));
			NGUITools.SetActive(btnCheck03.gameObject, IsNewCard(2));
			NGUITools.SetActive(btnRetry.gameObject, true);
			NGUITools.SetActive(btnClose.gameObject, true);
	       	PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		}));
	}

    /// <summary>
    /// Reveals each slot at 0.4 s intervals. New cards get the new marker, label and sound; other
    /// cards get the plain card sound. A second pass then shows the duplicate marker, count and
    /// sound for owned cards at 0.1 s intervals. Three cards with one owned take 1.2 s + 0.1 s
    /// before _onEnd runs.
    /// </summary>
    private IEnumerator OpenCards(System.Action _onEnd)
	{
		for (int i = 0; i < rewardInfoList.Count; i++)
		{
			// 새로운 차량인지 펫인지?
			if (IsNewCard(i))
			{
				newCardSoundList[i].Play();
				NGUITools.SetActive(newRewardList[i], true);

				string _newCardName = string.Empty;
				// Cars get the @UI_0044 text and every other new card gets the @UI_0048 text.
				if (IsCubie(i))
				{
					_newCardName =  Localization2.Get("@UI_0044");
				}
				else
				{
					_newCardName =  Localization2.Get("@UI_0048");
				}

				newRewardLabelList[i].text = _newCardName;
				NGUITools.SetActive(newRewardLabelList[i].gameObject, true);
			}
			else
			{
				cardSoundList[i].Play();
				NGUITools.SetActive(newRewardList[i], false);
			}
			NGUITools.SetActive(rewardInfoList[i].gameObject, true);
			yield return new WaitForSeconds(0.4f);
		}

		// 중복 차. 이미 있는 차
		for (int i = 0; i < oldRewardList.Count; i++)
		{
			if (IsOldCard(i))
			{
				// The ### format drops leading zeros, so a bube of 15 shows as +15. This line runs
				// only when bube is above 0.
				lblBubeList[i].text = string.Format("+{0:###}", infos[i].bube);
				NGUITools.SetActive(oldRewardList[i], IsOldCard(i));
				oldCardSoundList[i].Play();
				yield return new WaitForSeconds(.1f);
			}
		}
        _onEnd();
	}

	// 새 카드인지
	private bool IsNewCard(int _cardNo)
	{
		DReward _info = this.infos[_cardNo];
		bool _isNew = false;
		if ((_info.isCar && _info.bube == 0) || (_info.isPet && _info.bube == 0))
		{
            _isNew = true;
		}
		return _isNew;
	}
			
	/// <summary>
	/// True for car rewards. OpenCards uses it to pick the new-card label.
	/// </summary>
	private bool IsCubie(int _cardNumber)
	{
		return infos[_cardNumber].isCar;
	}

	// 이미 있는 카드인지
	private bool IsOldCard(int _cardNo)
	{
		DReward _info = this.infos[_cardNo];
		bool _isOld = false;
		if ((_info.isCar && _info.bube > 0) || (_info.isPet && _info.bube > 0))
		{
			_isOld = true;
		}
		return _isOld;
	}

	/// <summary>
	/// Each Check button opens the inventory for the card at its fixed position: 0, 1 or 2.
	/// </summary>
	private void OnClick_Check01()
	{
		OnClick_NewRewardItem(infos[0]);
	}

	private void OnClick_Check02()
	{
		OnClick_NewRewardItem(infos[1]);
	}

	private void OnClick_Check03()
	{
		OnClick_NewRewardItem(infos[2]);
	}

	/// <summary>
	/// Opens the car or pet inventory popup and points it at the reward's param. The group comes
	/// from a DCar or DPet built from that same param. A reward that is neither opens nothing.
	/// </summary>
	private void OnClick_NewRewardItem(DReward _reward)
	{
		PanelInvenBase item = null;
		int _group = 0;
		if (_reward.isCar)
		{
			item = PopupControl.OpenPopup(TYPE_POPUP.invenCubie) as PanelInvenBase;
			DCar _car = new DCar(_reward.param, true);
			_group = _car.group;
		}
		else if (_reward.isPet)
		{
			item = PopupControl.OpenPopup(TYPE_POPUP.invenPet) as PanelInvenBase;
			DPet _pet = new DPet(_reward.param, true);
			_group = _pet.group;
		}

		if (null != item)
			item.Init(_group, _reward.param, true);
	}

	private void OnClick_Share()
	{
		// Destroys the earlier snapshot before capturing a new one, so only one texture is held.
		// The share text fills @AD_0144 with the displayed pet name.
		ClearSnapShot();
		snapShot = snapShotMaker.Make();
		string _text = string.Format(Localization2.Get("@AD_0144"), lblName.text);
		SingletonMB<ImageShareManager>.instance.Share(snapShot, _text);
	}

	private void OnClick_Select()
	{
		ProcSelect();
	}

	/// <summary>
	/// Unlike Close, this destroys the panel without dispatching ClickCloseGatchaResult_Pet.
	/// </summary>
	private void OnClick_Retry()
	{
		if (coroutineAct != null)
		{
			StopCoroutine(coroutineAct);	// 카드 랜더링 중지
		}

		DestroyWithoutTween();
	}

	private void OnDestroy()
	{
		// 스냅샷 캐쉬 제거
		ClearSnapShot();

		// Removes the listener added in InitPanel so the destroyed panel stops receiving the
		// tutorial event.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener(CubieEventType.CLICK_GATCHA_TUTORIAL_RESULT_PET,
				new EventDispatcher.Listener<EUIEvent>(OnClickGatchaTutorialResult));
		}
	}

	private void ClearSnapShot()
	{
		if (snapShot != null)
		{
			GameObject.Destroy(snapShot);
		}
	}

	private void OnClick_Gatcha()
	{
		Close();
	}

	private void ProcSelect()
	{
		// Sends the first card's pet pid as np to USER_CPE behind the mini loading popup. Both
		// outcomes hide the popup and call Close.
		PopupControl.ToggleMiniLoadingPopup(true);

		DRequestParam param = new DRequestParam();
		param.Add("np", info.pid);
		RequestUtil.Api("USER_CPE", param.ToForm(),
			ProcSelect_Complete,
			ProcSelect_Error);
	}

	private void ProcSelect_Error(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		Close();
	}

	private void ProcSelect_Complete(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		// On success the pet becomes G.ME.pet and UI listeners are notified. The panel then
		// closes, and the caller's callback receives the pet last.
		G.ME.pet = info;
		G.ED.DispatchEvent(EventCreator.ChangeMyPetOnUI());
		Close();
		onSelectGatchaResult(info);
	}

	private void OnClickGatchaTutorialResult(EUIEvent _e)
	{
		// The tutorial event acts as a press on the first Check button.
		OnClick_Check01();
	}
}
