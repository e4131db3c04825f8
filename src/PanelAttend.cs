/*
 * Attendance board panel. Init builds one ItemAttend per entry in _json["items"] and marks entries
 * up to _json["at"] as collected. LazyStart then animates today's stamp and opens the reward
 * confirmation, or just hides the loading indicator if there is no today. The mini loading
 * indicator turned on in InitPanel is hidden on either path.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelAttend : BasePanel
{
    [SerializeField]
    private UITable container;
	[SerializeField]
	private UILabel lblRemainDay;

    /// <summary>
    /// Set only when the 1-based "at" index matches an item; it stays null when "at" is 0 or larger
    /// than the list.
    /// </summary>
    private ItemAttend today;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();

        // 미니로딩
        PopupControl.ToggleMiniLoadingPopup(true);
    }

    public void Init(Dictionary<string, object> _json)
    {
        StartTweenDelay(() =>
        {
			lblRemainDay.text = string.Format(Localization.Get("@AD_0251"), _json["remain"].ToString());

			List<object> list = _json["items"] as List<object>;
            // 1-based index of today's entry; with at = 3, entries 1 to 3 get "get" = "1" and the
            // rest "0".
            int at = int.Parse(_json["at"].ToString());

            // Instantiate
            GameObject lobby = container.gameObject;

			Singleton<TableRewardType>.instance.GetInfo(1);

			for (int i = 1; i <= list.Count; i++)
			{
				GameObject item = NGUITools.AddChild(lobby, Resources.Load<GameObject>("Scene/PanelItems/ItemAttend"));
				item.name = i.ToString();

				Dictionary<string, object> daily = list[i - 1] as Dictionary<string, object>;
				// order and get are written into each entry's dictionary before DAttend is built
				// from it.
				daily["order"] = i;
				daily["get"] = i <= at ? "1" : "0";

				DAttend bind = new DAttend(daily);

				ItemAttend item_script = item.GetComponent<ItemAttend>();
				item_script.Init(bind);

				if (at == i)
				{
					// Today's stamp is not drawn here, so ProcReward can animate it later.
					today = item_script;
				}
				else
				{
					// Every other day has its state applied at once, with no animation.
					item_script.UpdateStamp(0f);
				}
			}

			// Lays out the new children, which were added in order and named "1", "2", and so on.
			container.Reposition();
		});
    }

    public override void LazyStart()
    {
        base.LazyStart();

        if (today != null)
        {
            ProcReward();
        }
        else
        {
            // 미니로딩
            PopupControl.ToggleMiniLoadingPopup(false);
        }

        // 마스크 끄기
        PopupControl.CloseBlockPopup();
    }

    public void OnClickClose()
    {
        Close();
    }

    public void ProcReward()
    {
        StartCoroutine(ProcReward_Internal());
    }

    private System.Collections.IEnumerator ProcReward_Internal()
    {
        // Small pause before the stamp lands; the 0.5 s wait that follows leaves the 0.35 s stamp
        // tween time to finish before the popup opens.
        yield return new WaitForSeconds(0.2f);
        today.UpdateStamp(0.35f);

        DAttend info = today.info;

        yield return new WaitForSeconds(0.5f);

        // 미니로딩
        PopupControl.ToggleMiniLoadingPopup(false);

        PanelAttendRewardConfirm panelCtl = PopupControl.OpenPopup(TYPE_POPUP.attendRewardConfirm, gameObject) as PanelAttendRewardConfirm;
        panelCtl.Init(info);
        panelCtl.OnClosePanel = ProcReward_End;
    }

    public void ProcReward_End()
    {
    }
}
