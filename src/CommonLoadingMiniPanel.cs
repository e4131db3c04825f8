/// <summary>
/// Turns off the automatic tween and performs the whole lazy start during InitPanel.
/// </summary>
public class CommonLoadingMiniPanel : BasePanel
{
	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
		BeforeLazyStart();
		SetActiveChildren();

		LazyStart();
	}
}
