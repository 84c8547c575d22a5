// Stand-in for the analytics service (nothing is sent anywhere): events are printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Analytics
{
	public static void Send(string eventName, Dictionary<string, string> values) {
		Debug.Log("Analytics: " + eventName + " " + string.Join(" ", values.Where(v => v.Value != null).Select(v => v.Key + "=" + v.Value)));
	}
}
