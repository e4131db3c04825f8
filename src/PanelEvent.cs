/*
 * Shows the player's event progress and animates any newly earned reward stamps. Init either uses
 * event data already held in G.EVENT or first fetches it with the "EVENT" API call. InitProgress
 * fills the labels and builds one ItemEvent row per entry in G.EVENT.infos. Rows marked new are
 * collected in earned, and the others are stamped at once. LazyStart then plays the stamps for the
 * collected rows one after another. When they finish, it opens the reward confirmation popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelEvent : BasePanel 
{    
	[SerializeField]
	private UILabel lblName;
	[SerializeField]
	private UILabel lblStep;
	[SerializeField]
	private UILabel lblCond;
	[SerializeField]
	private UITable container;
    [SerializeField]
    private UILabel lblRemainDay;

	/// <summary>
	/// Rows whose info is marked new, in table order. ProcReward_Internal stamps them in this
	/// order.
	/// </summary>
	private List<ItemEvent> earned; 
	
	public override void Close()
	{
		DestroyWithTween();
	}
    
    protected override void InitPanel()
	{
		// Tweening is started by hand in Init so it can be chained with the request callbacks,
		// which wait on it through DoAfterTweenCompleted.
		autoStartTween = false;
		base.InitPanel();
	}
	
	public void Init(bool _useCache)
	{
		// With _useCache set, G.EVENT must already be filled, because InitProgress reads it
		// without a request.
		if (_useCache)
			InitProgress();
		else
			RequestEventInfo();

		StartTweenDelay(delegate{ 
		});
	}

	private void RequestEventInfo()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		
		RequestUtil.Api ("EVENT",
		                 OnSuccess_RequestEventInfo,
		                 OnError_RequestEventInfo);

	}
	private void OnError_RequestEventInfo(TYPE_ERROR_MSG _type)
	{	
		// Waits for the opening tween so the panel is not closed while it is still animating in.
		DoAfterTweenCompleted(delegate {
			PopupControl.ToggleMiniLoadingPopup(false);
			Close();
		});
	}
	private void OnSuccess_RequestEventInfo(Dictionary<string, object> _json)
	{
        DoAfterTweenCompleted(delegate {
            PopupControl.ToggleMiniLoadingPopup(false);
            // Only the first element of "events" is used. A missing key or an empty list closes
            // the panel.
            if (_json.Has("events")) {
                var arrEvents = _json["events"] as List<object>;
                if (!arrEvents.IsNullOrEmpty()) {
                    G.EVENT.UpdateByJson(arrEvents[0] as Dictionary<string, object>);
                    InitProgress();
                }
                else {
                    Close();
                }
            }
            else {
                Close();
            }
        });
	}

	private void InitProgress()
	{

		// Looks up the display row for the current event type. Its cond text is reused both in the
		// condition label and in every ItemEvent row.
		var tblRow = Singleton<TableEventType>.instance.GetInfo((int)G.EVENT.eventType);
		
		lblName.text = tblRow.name;
		lblStep.text = Localization2.Get("@AC_0033|" + G.EVENT.step.ToString());
		lblCond.text = tblRow.cond + " × " + G.EVENT.score.ToString();
        // The remaining time is negated before ConvertTimeAgo. The value is wrapped in an NGUI
        // colour tag, and [-] restores the previous colour.
        lblRemainDay.text = string.Format("{0} [F3E52CFF]{1}[-]", Localization2.Get("@AD_0247"), TimeUtil.ConvertTimeAgo(-G.EVENT.remainTime, false));

		earned = new List<ItemEvent>();
		
		var row1 = Singleton<TableRewardType>.instance.GetInfo(1);
		var parent = container.gameObject;
		var obj = Resources.Load<GameObject>("Scene/PanelItems/ItemEvent");

		for (int i = 0; i < G.EVENT.infos.Count; i++)
		{
			// Each row is a new child of the UITable. container.Reposition below lays the rows out
			// after they are all added.
			var obj2 = NGUITools.AddChild(parent, obj);
			var item = obj2.GetComponent<ItemEvent>();
			
			// The row index shown is 1-based, so infos[0] becomes row 1.
			item.Init(i+1, G.EVENT.infos[i], tblRow.cond);
			
			if (G.EVENT.infos[i].isNew)
				earned.Add(item);
			else
				item.UpdateStamp(0f);
		}
		
		container.Reposition();

		// G.EVENT.Clear is called only after every row has been initialised from G.EVENT.infos.
		G.EVENT.Clear();
	}
	
	public override void LazyStart()
	{
		base.LazyStart();
		
		// With no newly earned rows the loading indicator is hidden here. Otherwise
		// ProcReward_Internal hides it after the last stamp.
		if (earned.IsNullOrEmpty())
		{
			PopupControl.ToggleMiniLoadingPopup(false);
		}
		else
		{
			ProcReward();
		}
		
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}
	
	public void OnClickClose()
	{
		Close();
	}
	
	public void ProcReward()
	{
		this.StartCoroutine(ProcReward_Internal());
	}
	private IEnumerator ProcReward_Internal()
	{
		// Timeline for three earned rows: 0.2 s at the start, 0.2 s after each stamp, then 0.5 s.
		// The popup opens about 1.3 s after the start.
		yield return new WaitForSeconds(0.2f);

		for (int i = 0; i < earned.Count; i++)
		{
			earned[i].UpdateStamp(0.35f);
			yield return new WaitForSeconds(0.2f);
		}
		
		yield return new WaitForSeconds(0.5f);
		PopupControl.ToggleMiniLoadingPopup(false);

        var panelCtl = PopupControl.OpenPopup(TYPE_POPUP.eventsRewardConfirm, gameObject) as PanelEventRewardConfirm;
        panelCtl.Init();
	}
}
