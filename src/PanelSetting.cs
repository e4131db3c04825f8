/*
 * Settings panel with game, account and support sections in a tab view. Init waits for the open
 * delay, initializes all three sections, then selects the requested tab.
 */
using UnityEngine;

public class PanelSetting : BasePanel
{
	public enum TabType
	{
		Game,
		Account,
		Support
	}
	
	[SerializeField] private UIButton btnClose;
	[SerializeField] private TabView tabView;
	[SerializeField] private GameSetting gameSetting;
	[SerializeField] private AccountSetting accountSetting;
	[SerializeField] private SupportSetting supportSetting;
	
	public override void Close()
	{
		DestroyWithTween();
	}
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		
		EventDelegate.Set(btnClose.onClick, OnClick_Close);
		
		base.InitPanel();
	}
	
	public void Init(TabType _tabType)
	{
		StartTweenDelay(() =>
		{
			InitGameSetting();
			InitAccountSetting();
			InitSupportSetting();
			// The tab index is the TabType value: Game 0, Account 1, Support 2.
			tabView.Click_Tab((int)_tabType);
		});
	}

	private void InitGameSetting()
	{
		gameSetting.Init();
	}

	private void InitAccountSetting()
	{
		accountSetting.Init();
	}
	
	private void InitSupportSetting()
	{
		supportSetting.Init(this);
	}

	private void OnClick_Close()
	{
		Close();
	}
}
