using System.Collections;

namespace WizUtils
{
	/// <summary>
	/// A coroutine run from outside a MonoBehaviour; the same runner as TorrinexUtils.Task.
	/// </summary>
	public class Task : TorrinexUtils.Task
	{
		public Task(IEnumerator c, bool autoStart = true) : base(c, autoStart)
		{
		}
	}

	/// <summary>
	/// Waits the given number of frames after Start, then raises Finished.
	/// </summary>
	public class FrameTask : TorrinexUtils.Task
	{
		public FrameTask(int frames) : base(Wait(frames), false)
		{
		}

		// The runner itself waits one frame before the routine starts.
		private static IEnumerator Wait(int frames)
		{
			for(int i = 1; i < frames; i++)
			{
				yield return null;
			}
		}
	}
}
