/*
 * Registers the device with the push service (Pushwoosh) when the player asks for notifications,
 * and tells the caller whether it worked.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	public class NotificationManager : MonoBehaviour
	{
		private Pushwoosh _push;
		private Action<bool> __registered;

		private void Awake()
		{
			GlobalReference.notifications = this;
			_push = Pushwoosh.Instance;
			Events_Set();
		}

		private void OnDestroy()
		{
			Events_Clear();
		}

		public void Register(Action<bool> pDone)
		{
			// Only one callback is held: a second Register before the reply replaces the first,
			// which is then never called.
			__registered = pDone;
			_push.RegisterForPushNotifications();
		}

		private void Register_Complete(bool pSuccess)
		{
			// The callback is cleared before it runs, so it may call Register again; a reply with
			// nobody waiting does nothing.
			Action<bool> oDone = __registered;
			__registered = null;
			if (oDone != null)
			{
				oDone(pSuccess);
			}
		}

		private void Events_Set()
		{
			_push.OnRegisteredForPushNotifications += Event_Registered;
			_push.OnFailedToRegisteredForPushNotifications += Event_Failed;
		}

		private void Events_Clear()
		{
			// Skipped if _push was never set.
			if (_push != null)
			{
				_push.OnRegisteredForPushNotifications -= Event_Registered;
				_push.OnFailedToRegisteredForPushNotifications -= Event_Failed;
			}
		}

		private void Event_Registered(string pToken)
		{
			// Both replies log the token or error they carry, then report true or false.
			Debug.Log("NOTIFICATIONS: Registered " + pToken);
			Register_Complete(true);
		}

		private void Event_Failed(string pError)
		{
			Debug.Log("NOTIFICATIONS: Failed " + pError);
			Register_Complete(false);
		}
	}
}
