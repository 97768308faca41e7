using UnityEngine;
using System.Collections;

namespace WizUtils
{
	/// <summary>
	/// A coroutine run from outside a MonoBehaviour on a hidden runner object kept across scenes.
	/// Finished reports its end (manual is true when Stop ended it).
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
	/// Waits the given number of frames after Start, then raises Finished.
	/// </summary>
	public class FrameTask
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		private int _frames;
		private bool _running;
		private bool _stopped;

		public FrameTask(int frames)
		{
			_frames = frames;
		}

		public void Start()
		{
			_running = true;
			_stopped = false;
			TaskRunner.Get().StartCoroutine(Wait());
		}

		public void Stop()
		{
			_stopped = true;
			_running = false;
		}

		private IEnumerator Wait()
		{
			for(int i = 0; i < _frames && _running; i++)
			{
				yield return null;
			}
			_running = false;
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
				GameObject obj = new GameObject("WizTaskRunner");
				DontDestroyOnLoad(obj);
				_runner = obj.AddComponent<TaskRunner>();
			}
			return _runner;
		}
	}
}
