/*
 * Lists pets in a PetShopList on the same object, filled from the SHOP_PET API after the open
 * tween, and updates the labels whenever the list reports a newly focused pet. Select equips the
 * focused card and closes the panel. Gacha opens a popup whose result either recenters the list or
 * switches to the cubie inventory. A COMPLETE_GATCHA_PET listener refreshes the list and the
 * count, and LazyDestroy announces a pet change by comparing G.ME.pet with the pid recorded when
 * data arrived.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMyPet : BasePanel
{
		[SerializeField]
		private UIButton btnGatcha;
		[SerializeField]
		private UIButton btnClose;
		[SerializeField]
		private UIButton btnSelect;
		[SerializeField]
		private UIButton btnPrev;
		[SerializeField]
		private UIButton btnNext;

		[SerializeField]
		private UILabel lblName;
		[SerializeField]
		private UILabel lblDesc;
		[SerializeField]
		private UILabel lblDesc2;
		[SerializeField]
		private UILabel lblDescWith;

		[SerializeField]
		private UIWidget widSelect;
		
		[SerializeField]
		private UILabel lblCount;
		[SerializeField]
		private Transform pivotDesc_One;
		[SerializeField]
		private Transform pivotDesc_Three;
		[SerializeField]
		private Transform pivotDesc2;
		[SerializeField]
		private Transform pivotDescWith;

		/// <summary>
		/// Pid of G.ME.pet recorded when the list data arrives, so LazyDestroy can tell whether the
		/// equipped pet changed.
		/// </summary>
		private int selectedItemId;
		private int initFocusPid;

		private PetShopList petShopList;
		private DProdPet focusedPetInfo;

		public override void Close()
		{
			this.DestroyWithTween();
		}

		public void Init()
		{
			this.Init(G.ME.pet.pid);
		}

		public void Init(int _focusPid)
		{
				// The focus pid and the request are set inside the StartTweenDelay callback;
				// InitPanel clears autoStartTween so the tween starts from here.
				this.StartTweenDelay(() => 
									{
								this.initFocusPid = _focusPid;
								this.RequestInfo();
									});
		}

	
		protected override void InitPanel()
		{
				this.autoStartTween = false;

			// Registered here and removed in OnDestroy, which first checks G.ED for null.
			G.ED.AddEventListener<EUIEvent>(CubieEventType.COMPLETE_GATCHA_PET, this.OnCompletePetGatcha);
		EventDelegate.Set(this.btnGatcha.onClick, new EventDelegate.Callback(this.OnClick_Gatcha));
			EventDelegate.Set(this.btnClose.onClick, new EventDelegate.Callback(this.OnClick_Close));
			EventDelegate.Set(this.btnSelect.onClick, new EventDelegate.Callback(this.OnClick_Select));
			EventDelegate.Set(this.btnPrev.onClick, new EventDelegate.Callback(this.OnClick_Prev));
			EventDelegate.Set(this.btnNext.onClick, new EventDelegate.Callback(this.OnClick_Next));

			base.InitPanel();
		}
		
		private void OnEnable()
		{
		}
		
		private void OnDestroy()
		{
	        if (G.ED != null) {
            		G.ED.RemoveEventListener<EUIEvent>(CubieEventType.COMPLETE_GATCHA_PET, this.OnCompletePetGatcha);
        		}
		}

		private void RequestInfo()
		{
			// Both the success path and the error path hide this loading popup again.
			PopupControl.ToggleMiniLoadingPopup(true);

			RequestUtil.Api("SHOP_PET", 
				this.ProcInit_Complete, 
				this.ProcInit_Error
			);
		}

		private void ProcInit_Error(TYPE_ERROR_MSG _type)
		{
			this.DoAfterTweenCompleted(() => 
			                                      {
						PopupControl.ToggleMiniLoadingPopup(false);
						this.DestroyWithoutTween();
						});
		}

		private void ProcInit_Complete(Dictionary<string,object> _json)
		{
			this.DoAfterTweenCompleted(() => 
			                                      {
				//pid 갱신하기
				this.selectedItemId = G.ME.pet.pid;
				
				this.petShopList = GetComponent<PetShopList>();
				// The list gets the raw items array, the pid to focus and OnFocusPet, which fills
				// focusedPetInfo.
				this.petShopList.Init(_json["items"] as List<object>, this.initFocusPid, this.OnFocusPet);
				this.SetPetCount();
				PopupControl.ToggleMiniLoadingPopup(false);
				});
		}
		
		public override void LazyDestroy()
		{
			// Any change of G.ME.pet since the data arrived, such as from OnClick_Select, is
			// announced once here as a PET change event.
			if (this.selectedItemId != G.ME.pet.pid) {
				G.ED.DispatchEvent(EventCreator.ChangedCPE(CreateParam.TYPE_CPE.PET));
			}

			base.LazyDestroy();
		}
		

		private void SetPetCount()
		{
			var curCount = this.petShopList.GetCurPetCount();
			var totalCount = this.petShopList.GetTotalPetCount();
			
			this.lblCount.text = string.Format("{0} / {1}", curCount, totalCount);
		}

		private void UpdateStat()
		{
			this.SetPetInfo(this.focusedPetInfo);
			
			NGUITools.SetActive(this.widSelect.gameObject, false);
			
			// The select widget shows only for an owned pet that is not the one already equipped.
			if (this.focusedPetInfo.has && G.ME.pet.pid != this.focusedPetInfo.card.pid) {
				NGUITools.SetActive(this.widSelect.gameObject, true);
			}
		}
		
		private void SetPetInfo(DProdPet _petData)
		{
			this.lblName.text = _petData.card.name;
			this.lblDesc.text = _petData.card.descShort;
			this.lblDesc2.gameObject.SetActive(false);
			this.lblDescWith.gameObject.SetActive(false);

			var desc = _petData.card.descLong;
			// Only the first two newline-separated lines are used. Example: an empty line followed
			// by B hides lblDesc2 and shows B in lblDescWith.
			var descs = desc.Split(new string[]{"\n"}, System.StringSplitOptions.None);

			if (string.Empty != descs[0]) {
				this.lblDesc2.text = descs[0];
				this.lblDesc2.gameObject.SetActive(true);
			}

			if (descs.Length > 1) {
				this.lblDescWith.text = descs[1];
				this.lblDescWith.gameObject.SetActive(true);
			}

			// With a second line, all three labels move to the three-line pivots. Otherwise only
			// lblDesc moves, and lblDesc2 keeps its current parent.
			if (this.lblDescWith.gameObject.activeSelf) {
				this.lblDesc.transform.parent = this.pivotDesc_Three;
				this.lblDesc.transform.localPosition = Vector3.zero;
				this.lblDesc2.transform.parent = this.pivotDesc2;
				this.lblDesc2.transform.localPosition = Vector3.zero;
				this.lblDescWith.transform.parent = this.pivotDescWith;
				this.lblDescWith.transform.localPosition = Vector3.zero;
			} else {
				this.lblDesc.transform.parent = this.pivotDesc_One;
				this.lblDesc.transform.localPosition = Vector3.zero;
			}
		}

		private void CenterOnByPid(int _pid)
		{
			this.petShopList.CenterOnByPid(_pid);
		}

		private void OnClick_Prev()
		{
			this.petShopList.CenterOnPrev();
		}

		private void OnClick_Next()
		{
			this.petShopList.CenterOnNext();
		}

		private void OnClick_Select()
		{
			//갱신된 아이템이 아니므로..
			G.ME.pet = this.focusedPetInfo.card;

			// G.ME.pet now holds the focused card, so it differs from selectedItemId when a new
			// pet was picked.
			G.ED.DispatchEvent(EventCreator.ChangeMyPetOnUI());

			this.Close();
		}

		private void OnClick_Close()
		{
			Close();
		}

		private void OnClick_Gatcha()
		{
			var panelGatcha = PopupControl.OpenPopup(TYPE_POPUP.gatcha, this.gameObject, this.historyWithMe) as PanelGatcha;
			panelGatcha.Init(this.OnSelectGatchaResult);
		}

		private void OnCompletePetGatcha(EUIEvent _e)
		{
			this.petShopList.UpdatePetByGatcha(_e.gatchatResultJson);
			this.SetPetCount();
		}

		private void OnSelectGatchaResult(GatchaType _gatchaType, int _gatchaItemID)
		{
			// A cubie result closes this panel without a tween and opens the cubie inventory on
			// the won item's car group.
			if (_gatchaType == GatchaType.Cubie) {
				this.DestroyWithoutTween();
				var panelCar = PopupControl.OpenPopup(TYPE_POPUP.invenCubie, this.gameObject) as PanelInvenBase;
				panelCar.Init(new DCar(_gatchaItemID, true).group, _gatchaItemID);
				return;
			}

			// A pet that is already focused needs no move; for any other pid the list is asked to
			// center on it.
			if (this.focusedPetInfo.card.pid == _gatchaItemID) {
				return;
			}

			this.CenterOnByPid(_gatchaItemID);
		}

		private void OnFocusPet(ScrollViewItemBase _item)
		{
			var petData = (_item.data as ItemShopPet.Data).petInfo;
			// Repeated reports for the shown pid are ignored. The first report gets through
			// because focusedPetInfo starts null.
			if (this.focusedPetInfo != null && this.focusedPetInfo.card.pid == petData.card.pid) {
				return;
			}

			this.focusedPetInfo = petData;
			this.UpdateStat();

			G.DispatchEvent(EventCreator.FocusPetShopItem(petData.card.pid));
		}
}
