using UnityEngine;
using System.Collections;

namespace TorrinexUtils
{
	/// <summary>
	/// A coroutine that can be started and stopped from outside a MonoBehaviour. It runs
	/// on a hidden runner object kept across scenes and reports its end through Finished
	/// (manual is true when Stop ended it).
	/// </summary>
	public class Task
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		private IEnumerator _coroutine;
		private bool _running;
		private bool _stopped;

		public Task(IEnumerator c, bool autoStart = true)
		{
			_coroutine = c;
			if(autoStart)
			{
				Start();
			}
		}

		public void Start()
		{
			_running = true;
			_stopped = false;
			TaskRunner.Get().StartCoroutine(CallWrapper());
		}

		public void Stop()
		{
			_stopped = true;
			_running = false;
		}

		private IEnumerator CallWrapper()
		{
			yield return null;
			IEnumerator e = _coroutine;
			while(_running)
			{
				if(e != null && e.MoveNext())
				{
					yield return e.Current;
				}
				else
				{
					_running = false;
				}
			}
			FinishedHandler handler = Finished;
			if(handler != null)
			{
				handler(_stopped);
			}
		}
	}

	/// <summary>
	/// Hidden object that runs the tasks' coroutines.
	/// </summary>
	class TaskRunner : MonoBehaviour
	{
		private static TaskRunner _runner;

		public static TaskRunner Get()
		{
			if(_runner == null)
			{
				GameObject obj = new GameObject("TaskRunner");
				DontDestroyOnLoad(obj);
				_runner = obj.AddComponent<TaskRunner>();
			}
			return _runner;
		}
	}
}
