/*
 * Inspector data for a button: its camera target, plus the actions it runs on enter and on exit.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace BrivoMex
{
	public class TriggerButton_Data : MonoBehaviour
	{
		public Trigger.CameraTarget cameraTarget;
		public TriggerAction[] actionsEnter;
		public TriggerAction[] actionsExit;
	}
}
