// Stand-in for the analytics service: records and prints events, screens and transactions.
using System.Collections.Generic;
using UnityEngine;

public static class AnalyticsService
{
	public static readonly List<string> Sent = new List<string>();

	static void Send(string hit)
	{
		Sent.Add(hit);
		Debug.Log("[analytics] " + hit);
	}

	public static void LogEvent(string category, string action, string label, long value)
	{
		Send("event " + category + "/" + action + "/" + label + " = " + value);
	}

	public static void LogScreen(string name)
	{
		Send("screen " + name);
	}

	public static void LogTransaction(string id, string name, double price, double tax, double shipping)
	{
		Send("transaction " + id + " '" + name + "' price " + price + " tax " + tax + " shipping " + shipping);
	}
}
