/*
 * Keeps the undo stack. Targets register to get an index. Capture asks every target for an item
 * and pushes a timestamped snapshot. Restore pops the newest snapshot and hands each item back to
 * the target at the item's stored index. The first snapshot is captured when Scene_Loaded fires,
 * and Restore never takes the stack below one snapshot. The undo-started, undo and changed events
 * are registered in Awake and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class HistoryManager : MonoBehaviour
	{
		public const string EVENT_CHANGED = "HISTORY CHANGED";
		
		public List<HistorySnapshot> snapshots = new List<HistorySnapshot>();
		
		private List<HistoryTarget> targets = new List<HistoryTarget>();
		
		private EventObject eventUndoStarted;
		private EventObject eventUndoCompleted;
		private EventObject eventChanged;
		
		public void Awake()
		{
			PlayGlobal.history = this;
			
			Events_Set();
		}
		
		public void OnDestroy()
		{
			Events_Clear();
		}
		
		/// <summary>
		/// Indices are list positions and are never reused, so stored items keep pointing at the
		/// same target. A target that registers after a capture is simply absent from older
		/// snapshots.
		/// </summary>
		public int Register(HistoryTarget pTarget)
		{
			int index = targets.Count;
			targets.Add(pTarget);
			
			return index;
		}
		
		/// <summary>
		/// Each item carries its own targetIndex, and Restore routes by that index rather than by
		/// the item's position in the list.
		/// </summary>
		public void Capture()
		{
			HistorySnapshot snapshot = new HistorySnapshot();
			snapshot.time = Time.timeSinceLevelLoad;
			
			for (int i = 0; i < targets.Count; i++)
			{
				HistoryItem item = targets[i].Capture();
				snapshot.items.Add(item);
			}

			snapshots.Add(snapshot);
			
			eventChanged.Call();
		}
		
		/// <summary>
		/// pCookieDefisit is subtracted from the level's undo count, and the statistics undo
		/// counter rises on every successful restore, including Save's rewinds with 0. Returns
		/// false and changes nothing while one or no snapshot is held.
		/// </summary>
		public bool Restore(int pCookieDefisit)
		{
			bool restored = false;
			
			if (snapshots.Count > 1)
			{
				PlayGlobal.audio.PlayClip("REWIND", "SFX");
				
				eventUndoStarted.Call();
				
				PlayGlobal.level.undos -= pCookieDefisit;
				PlayGlobal.level.statistics.undos++;
				
				HistorySnapshot snapshot = snapshots[snapshots.Count - 1];
				
				if (snapshots.Count > 1)
				{
					snapshots.RemoveAt(snapshots.Count - 1);
				}
				
				for (int i = 0; i < snapshot.items.Count; i++)
				{
					targets[snapshot.items[i].targetIndex].Restore(snapshot.items[i]);
				}
				
				snapshot = null;
				
				eventUndoCompleted.Call();
				eventChanged.Call();
				
				restored = true;
			}
			
			return restored;
		}
		
		/// <summary>
		/// Rewinds until the jellies report Safe after a restore or Restore fails. Example: with
		/// snapshots S0 to S3 it applies S3, then S2, then S1, checking Safe after each; it stops
		/// there at the latest because S0 is always kept.
		/// </summary>
		public void Save()
		{
			bool goneThroughFirst = false;
			bool problem = true;
			
			while (!goneThroughFirst && problem)
			{
				problem = PlayGlobal.history.Restore(0);
				goneThroughFirst = PlayGlobal.level.jellies.Safe();
			}
		}
		
		public HistoryTarget Get(int pIndex)
		{
			return targets[pIndex];
		}
		
		private void Events_Set()
		{
			EventManager.AddListener("Scene_Loaded", Event_Loaded);
			
			eventUndoStarted = EventManager.RegisterEvent("LEVEL_UNDO_STARTED");
			eventUndoCompleted = EventManager.RegisterEvent("LEVEL_UNDO");
			eventChanged = EventManager.RegisterEvent(EVENT_CHANGED);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("Scene_Loaded", Event_Loaded);
			
			EventManager.Remove("LEVEL_UNDO_STARTED");
			EventManager.Remove("LEVEL_UNDO");
			EventManager.Remove(EVENT_CHANGED);
		}
		
		private void Event_Loaded(object pData)
		{
			Capture();
		}
	}
}
