/*
 * Platform-neutral notification interface whose methods do nothing by default, so a platform
 * without a subclass schedules nothing.
 */
using System.Collections.Generic;

public abstract class LocalNotificationBase
{
    public class Data
    {
        public int fireSeceond;
        public string msg = string.Empty;
    }

    public virtual void Init()
    {

    }

    public virtual void ScheduleNotification(List<LocalNotificationBase.Data> _notiDataList)
    {

    }

    public virtual void CancelAllNotification()
    {

    }
}
