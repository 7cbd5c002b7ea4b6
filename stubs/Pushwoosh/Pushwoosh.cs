// Stand-in for the Pushwoosh plug-in (no push service here): registration answers with a token made on this machine.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class Pushwoosh : MonoBehaviour
{
	static Pushwoosh instance;

	public static Pushwoosh Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<Pushwoosh>();
			if (instance == null)
			{
				var o = new GameObject("Pushwoosh");
				DontDestroyOnLoad(o);
				instance = o.AddComponent<Pushwoosh>();
			}
			return instance;
		}
	}

	public event Action<string> OnRegisteredForPushNotifications;
	public event Action<string> OnFailedToRegisteredForPushNotifications;

	// The token is a hash of this machine's and user's names, the same at every run.
	public void RegisterForPushNotifications()
	{
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
		OnRegisteredForPushNotifications?.Invoke(Convert.ToHexString(hash, 0, 16).ToLowerInvariant());
	}
}
