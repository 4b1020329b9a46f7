// Stand-in for the attribution service: receipt checks and purchase events are logged and kept in Sent.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class AppsFlyerManager : MonoBehaviour
{
	public readonly List<string> Sent = new List<string>();

	public void ValidateReceipt(Product product, Dictionary<string, string> extra)
	{
		Send("validate_receipt " + product.definition.id);
	}

	public void SendPurchaseEvent(PurchaseEventArgs args)
	{
		Send("purchase " + args.purchasedProduct.definition.id);
	}

	void Send(string line)
	{
		Debug.Log("AppsFlyer: " + line);
		Sent.Add(line);
	}
}
