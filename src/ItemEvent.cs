// A step cell of the event stamp board: the attendance cell (ItemAttend) numbered by event step.
public class ItemEvent : ItemAttend
{
	public void Init(int _step, DEventInfo _info, string _cond)
	{
		Init(_info);
		lblDay[1].text = lblDay[0].text = _step.ToString();
	}
}
