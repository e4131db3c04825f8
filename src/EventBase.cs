/// <summary>
/// Base of the events sent through G.ED: the event id, and whether the event is taken from the
/// EventCreator pool. Clear gives it back.
/// </summary>
public class EventBase
{
	public CubieEventType type;
	public bool isUsing;

	public virtual void Clear()
	{
		this.type = CubieEventType.None;
		this.isUsing = false;
	}

	public override string ToString()
	{
		return string.Format("[{0}] Type: {1}", this.GetType().FullName, this.type);
	}
}
