using System.Collections;

/// <summary>
/// Wraps a coroutine so it can be handed to StartCoroutine and ended early with Stop.
/// </summary>
public class StoppableCoroutine : IEnumerator
{
	private IEnumerator routine;
	private bool stopped;

	public StoppableCoroutine(IEnumerator _routine)
	{
		routine = _routine;
	}

	public object Current { get { return routine.Current; } }

	public bool MoveNext()
	{
		return !stopped && routine.MoveNext();
	}

	public void Reset()
	{
		routine.Reset();
	}

	public void Stop()
	{
		stopped = true;
	}
}
