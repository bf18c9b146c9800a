// Stand-in for the analytics service: prints events, screens and transactions.
using UnityEngine;

public static class AnalyticsService
{
	static void Send(string hit)
	{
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
