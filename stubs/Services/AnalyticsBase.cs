// Stand-in for the analytics backend: each event is logged and kept in Sent, in order.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsBase
{
	public enum PurchaseStatus { initiated, successful, failed }

	public readonly List<string> Sent = new List<string>();

	public void Send(string name, params object[] values)
	{
		string line = name + " " + string.Join(",", values);
		Debug.Log("Analytics: " + line);
		Sent.Add(line);
	}

	public void OnPurchaseINAPP(string productId, string isoCurrency, float price, PurchaseStatus status, bool valid)
	{
		Send("purchase", productId, isoCurrency, price, status, valid);
	}
}
