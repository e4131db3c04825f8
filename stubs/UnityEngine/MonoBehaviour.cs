// Stands in for UnityEngine.MonoBehaviour, ScriptableObject and the coroutine yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator _routine) => Engine.StartRoutine(this, _routine, null);
		public Coroutine StartCoroutine(string _method) => StartCoroutine(_method, null);
		public Coroutine StartCoroutine(string _method, object _value)
		{
			var m = Engine.FindMethod(GetType(), _method);
			if (m == null) { Debug.LogError("Coroutine '" + _method + "' couldn't be started!"); return null; }
			var e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { _value } : null) as IEnumerator;
			return e == null ? null : Engine.StartRoutine(this, e, _method);
		}
		public void StopCoroutine(IEnumerator _routine) => Engine.StopRoutines(this, c => c.root == _routine);
		public void StopCoroutine(Coroutine _routine) => Engine.StopRoutines(this, c => c == _routine);
		public void StopCoroutine(string _method) => Engine.StopRoutines(this, c => c.method == _method);
		public void StopAllCoroutines() => Engine.StopRoutines(this, c => true);

		public void Invoke(string _method, float _time) => Engine.invokes.Add(new Engine.Invocation { mb = this, method = _method, due = Time.time + _time });
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.mb == this);
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type _type) => (ScriptableObject)Activator.CreateInstance(_type, true);
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	public class YieldInstruction { }

	// Stands in for the handle StartCoroutine returns; the scheduler keeps its state here.
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal bool done;
		internal object wait;       // what the routine yielded last
		internal int frame;         // frame of that yield
		internal float until;       // WaitForSeconds end (game time)
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float _seconds) { seconds = _seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	// Stands in for UnityEngine.AsyncOperation (scene loads, resource and bundle requests).
	public class AsyncOperation : YieldInstruction
	{
		internal volatile bool done;
		public bool isDone => done;
		public bool allowSceneActivation = true;
	}
}
