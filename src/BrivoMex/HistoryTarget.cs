/*
 * Base for components that take part in undo. Start registers with the global history manager and
 * keeps the returned index, which subclasses stamp on the items Capture returns and which Restore
 * receives back. Subclasses overriding Start must call the base.
 */
using UnityEngine;

namespace BrivoMex
{
	public abstract class HistoryTarget : MonoBehaviour
	{
		protected int index;

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
			index = PlayGlobal.history.Register(this);
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual HistoryItem Capture()
		{
			return null;
		}


		public virtual void Restore(HistoryItem pItem)
		{
		}
	}
}
