// Stand-in for Unity Analytics (no analytics service here): each call writes a line to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void SetUserId(string userId) => Console.WriteLine("Analytics: user " + userId);

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
			Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(o => o.Key + ": " + o.Value)) + "}");
	}
}
