/*
 * Abstract base for actions a trigger runs, given the triggering object.
 */
using UnityEngine;
namespace BrivoMex
{
	public abstract class TriggerAction : MonoBehaviour
	{
		public virtual void Execute(GameObject pCaller)
		{
			PlayLevel.State v_state = PlayGlobal.level.state;
		}
	}
}
