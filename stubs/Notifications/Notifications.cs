// Stand-in for the device's local notifications (there is no device): it keeps what is registered.
using System;
using System.Collections.Generic;

public static class Notifications
{
	public static readonly Dictionary<string, string> Registered = new Dictionary<string, string>();

	public static void Register(string id, TimeSpan repeat, string message) {
		Registered[id] = message;
	}

	public static void UnregisterAll() {
		Registered.Clear();
	}
}
