// Stand-in for TaskManager's Task (Ken Rockot): a coroutine that starts at once on a hidden runner kept across scenes, and can be stopped.
using System.Collections;
using UnityEngine;

public class Task
{
	// Runner object that owns every task's coroutine
	class TaskRunner : MonoBehaviour { }
	static TaskRunner runner;

	IEnumerator routine;
	bool stopped;

	public bool Running { get; private set; }

	public Task(IEnumerator _routine)
	{
		if (runner == null)
		{
			var go = new GameObject("TaskManager");
			Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<TaskRunner>();
		}
		routine = _routine;
		Running = true;
		runner.StartCoroutine(Wrap());
	}

	public void Stop()
	{
		stopped = true;
		Running = false;
	}

	IEnumerator Wrap()
	{
		while (!stopped && routine.MoveNext())
			yield return routine.Current;
		Running = false;
	}
}
