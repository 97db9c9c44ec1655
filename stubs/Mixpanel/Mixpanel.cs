// Stand-in for Mixpanel analytics: keeps the token, distinct id, super properties and every sent event, and prints each event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Mixpanel
{
	public static string Token;
	public static string DistinctID;
	public static Dictionary<string, object> SuperProperties = new Dictionary<string, object>();
	// Every event sent: its name and its properties merged with the super properties.
	public static readonly List<KeyValuePair<string, Dictionary<string, object>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, object>>>();

	static Mixpanel()
	{
		EngineHost.OnReset += () => { Token = null; DistinctID = null; SuperProperties = new Dictionary<string, object>(); SentEvents.Clear(); };
	}

	public static void SendEvent(string eventName) { SendEvent(eventName, null); }

	public static void SendEvent(string eventName, IDictionary<string, object> properties)
	{
		Dictionary<string, object> all = new Dictionary<string, object>(SuperProperties);
		if (properties != null)
			foreach (KeyValuePair<string, object> p in properties) all[p.Key] = p.Value;
		SentEvents.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, all));
		EngineHost.Output.WriteLine("[Mixpanel] event " + eventName + " " + string.Join(", ", all.Select(p => p.Key + "=" + p.Value)));
	}
}
