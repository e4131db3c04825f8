/*
 * Shows the reward for installing a promoted app: it marks the app in PromotionControl, shows the
 * amount and thumbnail, and tracks the install.
 */
using UnityEngine;

public class PanelPromotionReward : PanelSimpleNotice
{
	#region Serialize Fields
	[SerializeField] private		UILabel			lblAmount		= null;
	[SerializeField] private		UITexture		sprTexture		= null;
	#endregion

	#region Public Functions
	public void Init(PromotionInfo info, DReward reward)
	{
		PromotionControl.MarkApp(info.appId);
		lblAmount.text = reward.amount.ToString();
		RequestUtil.Texture(info.imgThumb, sprTexture, null);

		AnalyticService.TrackPromotionInstalled(info.appId);
	}
	#endregion
}
