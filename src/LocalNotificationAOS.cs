/*
 * Forwards notification requests to a static Java class on Android. It opens a fresh class handle
 * for each call and disposes it afterwards.
 */
using UnityEngine;

public class LocalNotificationAOS : LocalNotificationBase
{
    public enum NotificationExecuteMode
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2
    }

    private const string localNotificationClass = "com.qualetro.aos.notification.LocalNotification";
    
    public override void ScheduleNotification(System.Collections.Generic.List<Data> _notiDataList)
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass(localNotificationClass))
        {
            for( int i = 0; i < _notiDataList.Count; ++i )
            {
                int fireSecond = _notiDataList[i].fireSeceond;
                string msg = _notiDataList[i].msg;

                // The list position serves as the notification ID, and seconds become
                // milliseconds, so 3600 becomes 3600000; Exact mode is always passed.
                ajc.CallStatic("SetNotification", i, fireSecond * 1000L, "Cubie", msg, (int)NotificationExecuteMode.Exact, 0);
            }
        }
    }

    public override void CancelAllNotification()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass(localNotificationClass))
        {
            ajc.CallStatic("CancelAll");
        }
    }
}
