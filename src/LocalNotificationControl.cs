using UnityEngine;

/// <summary>
/// Local (device) notifications through the platform's LocalNotificationBase. While the game runs
/// none are pending: each scene start cancels those scheduled before.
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
}
