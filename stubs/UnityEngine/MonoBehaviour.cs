// Stand-in for UnityEngine.MonoBehaviour and its coroutine types: scripts driven by EngineHost on the stand-in clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started, m_enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = EngineHost.CallNamed(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartRoutine(this, routine, methodName);
		}

		// By name, only what was started by name.
		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, c => c.m_name == methodName); }

		public void StopAllCoroutines() { EngineHost.StopRoutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }

		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal object m_wait;      // what the routine yielded last
		internal int m_readyFrame;   // first frame in which it may go on
		internal double m_until;     // WaitForSeconds: stand-in time to wait for
		internal Coroutine m_inner;  // a nested routine it waits for
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
