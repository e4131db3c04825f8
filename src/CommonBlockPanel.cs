/// <summary>
/// Turns off the automatic tween, then runs the lazy-start steps directly inside InitPanel.
/// </summary>
public class CommonBlockPanel : BasePanel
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
