// Stand-in for Unity's UnityEngine.MonoBehaviour and its coroutines (Unity 4.x API): StartCoroutine
// runs the routine up to its first yield; Player.Frame resumes it after Update. Also YieldInstruction,
// Coroutine, WaitForSeconds and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		/// <summary>
		/// Only the IEnumerator overload exists here; Unity also starts coroutines by method name
		/// and offers StopCoroutine.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (go == null || !go.activeInHierarchy || destroyed) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			routines.Add(co);
			Player.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in routines.ToArray()) co.Stop();
		}

		public static void print(object message) { Debug.Log(message); }

		internal override void DestroyNow()
		{
			base.DestroyNow();
			StopAllCoroutines();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Only isDone is kept; Unity's AsyncOperation also reports progress.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal AsyncOperation(bool done) { isDone = done; }
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		float resumeAt;
		internal int lastStepFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// Runs until the next yield; a nested IEnumerator runs as a sub-routine first.
		internal void Step()
		{
			lastStepFrame = Time.frameCount;
			waitingOn = null;
			while (!done) {
				IEnumerator top = stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!moved) {
					stack.Pop();
					if (stack.Count == 0) Stop();
					continue;
				}
				object y = top.Current;
				IEnumerator sub = y as IEnumerator;
				if (sub != null) { stack.Push(sub); continue; }
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) resumeAt = Time.time + w.seconds;
				waitingOn = y;
				return;
			}
		}

		internal bool Ready()
		{
			if (waitingOn is WaitForSeconds) return Time.time >= resumeAt;
			WWW www = waitingOn as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = waitingOn as AsyncOperation;
			if (op != null) return op.isDone;
			Coroutine co = waitingOn as Coroutine;
			if (co != null) return co.done;
			return true;
		}

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
		}
	}
}
