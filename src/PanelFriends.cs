/*
 * Tabbed friends panel: once the open tween starts it wires the close button, initializes the
 * three views on this object and selects tab 0. OpenInvitationTab switches to tab 1.
 */
using UnityEngine;

public class PanelFriends : BasePanel
{
    [SerializeField]
    private UIButton btnClose;

    public void OpenInvitationTab()
    {
        GetComponent<TabView>().Click_Tab(1);
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

		StartTweenDelay(() =>
		{
	        // 이벤트 핸들러 초기화
	        EventDelegate.Set(btnClose.onClick, OnClick_Close);
	
	        transform.GetComponent<MyFriendsView>().Init(this);
	        transform.GetComponent<SendKeyView>().Init(this);
	        transform.GetComponent<InvitationView>().Init();

	        GetComponent<TabView>().Click_Tab(0);
		});
    }

    private void OnClick_Close()
    {
        DestroyWithTween();
    }
}
