/*
 * Base component whose empty Play and Stop hooks subclasses override.
 */
using UnityEngine;

namespace CymeLio.Animations
{
	public class AnimationActionTrigger : MonoBehaviour
	{
		public virtual void Play()
		{

		}

		public virtual void Stop()
		{

		}
	} 
}
