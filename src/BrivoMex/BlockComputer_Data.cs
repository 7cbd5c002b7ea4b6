/*
 * Holds the camera focus and the trigger actions that BlockComputer.Execute uses.
 */
using UnityEngine;

namespace BrivoMex
{
	public class BlockComputer_Data : MonoBehaviour
	{
		public BlockComputer.CameraTarget cameraTarget;

		public TriggerAction[] actions;
	}
}
