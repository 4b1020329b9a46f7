// Stand-in for Unity IAP: the store (prices from Resources/Store/Prices.json; purchases declined unless a test approves one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
	public static class StoreStandIn
	{
		static readonly List<string> s_Approved = new List<string>();

		public static void ApproveNextPurchase(string productId) => s_Approved.Add(productId);

		internal static bool TakeApproval(string productId) => s_Approved.Remove(productId);
	}

	sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener m_Listener;

		public ProductCollection products { get; } = new ProductCollection();

		internal StandInStore(IStoreListener listener)
		{
			m_Listener = listener;
		}

		internal void Add(IEnumerable<ProductDefinition> definitions)
		{
			TextAsset file = Resources.Load<TextAsset>("Store/Prices");
			JObject prices = file != null ? JObject.Parse(file.text) : new JObject();
			foreach (ProductDefinition d in definitions)
				if (products.WithID(d.id) == null)
				{
					JToken line = prices[d.id];
					decimal price = line != null ? (decimal)line["price"] : 0;
					string currency = (string)line?["currency"] ?? "";
					string amount = price.ToString("0.00", CultureInfo.InvariantCulture);
					string symbol = currency switch { "USD" => "$", "EUR" => "€", "GBP" => "£", _ => null };
					var metadata = new ProductMetadata
					{
						localizedPrice = price,
						isoCurrencyCode = currency,
						localizedPriceString = symbol != null ? symbol + amount : amount + " " + currency
					};
					products.all.Add(new Product { definition = d, metadata = metadata, availableToPurchase = line != null });
				}
		}

		/// <summary>
		/// failCallback is never called here, so a fetch always succeeds, unlike Unity IAP, where
		/// it can fail.
		/// </summary>
		public void FetchAdditionalProducts(HashSet<ProductDefinition> additional, Action successCallback, Action<InitializationFailureReason> failCallback) =>
			DOTweenComponent.Later(() =>
			{
				Add(additional);
				successCallback();
			});

		public void InitiatePurchase(Product product)
		{
			bool approved = StoreStandIn.TakeApproval(product.definition.id);
			DOTweenComponent.Later(() =>
			{
				if (!approved)
				{
					m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				string tx = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
				string json = JsonConvert.SerializeObject(new
				{
					orderId = tx,
					productId = product.definition.storeSpecificId,
					purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
					purchaseState = 0,
					purchaseToken = tx
				});
				// The signature is a base64 SHA-256 of the json, not a Google Play signature, so a
				// real receipt validator would reject it.
				string signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
				string payload = JsonConvert.SerializeObject(new { json, signature });
				product.receipt = JsonConvert.SerializeObject(new { Store = GooglePlay.Name, TransactionID = tx, Payload = payload });
				m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			});
		}

		public T GetExtension<T>() where T : IStoreExtension => this is T t ? t : default;

		/// <summary>
		/// The callback always gets false here; Unity IAP's Apple extension reports whether the
		/// restore succeeded.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) => DOTweenComponent.Later(() => callback(false));
	}
}
