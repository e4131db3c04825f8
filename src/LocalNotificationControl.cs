using UnityEngine;

/// <summary>
/// Local (device) notifications through the platform's LocalNotificationBase. While the game runs
/// none are pending: each scene start and each resume cancels those scheduled before; going to the
/// background sets one for the next normal battery key, when push is on and the keys are not full.
/// </summary>
public class LocalNotificationControl : SingletonMB<LocalNotificationControl>
{
	private LocalNotificationBase notification;

	public void Init()
	{
		if (notification == null)
		{
			if (Application.platform != RuntimePlatform.Android)
				return;

			notification = new LocalNotificationAOS();
			notification.Init();
		}

		notification.CancelAllNotification();
	}

	private void OnApplicationPause(bool _paused)
	{
		if (notification == null)
			return;

		if (!_paused)
		{
			notification.CancelAllNotification();
			return;
		}

		if (!UserStorage.Setting.push || G.BATTERY == null || G.BATTERY.GetCount(TYPE_BATTERY.normal) >= G.BATTERY.GetMax(TYPE_BATTERY.normal))
			return;

		var data = new LocalNotificationBase.Data();
		data.fireSeceond = G.BATTERY.GetRemainTime(TYPE_BATTERY.normal);
		data.msg = Localization2.Get("@UI_PUSH_BATTERY");
		notification.ScheduleNotification(new System.Collections.Generic.List<LocalNotificationBase.Data> { data });
	}
}
