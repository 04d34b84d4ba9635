// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds, WaitForFixedUpdate, resumed by the loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		object wait;
		int frame;
		double until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready
		{
			get
			{
				if (done || World.frame <= frame)
				{
					return false;
				}
				Coroutine c = wait as Coroutine;
				WWW w = wait as WWW;
				// A WaitForFixedUpdate resumes here on the next frame whose deltaTime is above
				// zero, unlike Unity, which resumes it after the next fixed physics step.
				return wait is WaitForSeconds ? Time.now >= until - 1e-6
					: wait is WaitForFixedUpdate ? Time.deltaTime > 0f
					: c != null ? c.done
					: w == null || w.isDone;
			}
		}

		internal void Resume()
		{
			bool more = false;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				World.Log(e);
			}
			if (!more || done)
			{
				Stop();
				return;
			}
			wait = routine.Current;
			frame = World.frame;
			WaitForSeconds s = wait as WaitForSeconds;
			if (s != null)
			{
				until = Time.now + s.seconds;
			}
			IEnumerator nested = wait as IEnumerator;
			if (nested != null)
			{
				wait = owner.StartCoroutine(nested);
			}
		}

		internal void Stop()
		{
			done = true;
			World.coroutines.Remove(this);
		}
	}
}
