// Stand-in for UnityEngine's AsyncOperation (engine not available here): finishes after a number of frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation
	{
		internal static List<AsyncOperation> _running = new List<AsyncOperation>();
		readonly int _frames;
		int _frame;
		readonly Action _done;

		public bool isDone { get; private set; }
		public float progress => isDone ? 1f : _frames <= 0 ? 0f : Math.Min(1f, (float)_frame / _frames);

		protected internal AsyncOperation(int pFrames, Action pDone = null)
		{
			_frames = pFrames;
			_done = pDone;
			_running.Add(this);
		}

		// Called once per frame by StandIn.Frame; true once finished.
		internal bool Tick()
		{
			if (++_frame < _frames) return false;
			try { _done?.Invoke(); }
			catch (Exception e) { Debug.LogException(e); }
			isDone = true;
			return true;
		}

		internal static void TickAll()
		{
			foreach (var o in _running.ToArray()) if (o.Tick()) _running.Remove(o);
		}
	}
}
