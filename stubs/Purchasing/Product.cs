// Stand-in for Unity IAP: products, their definitions, metadata, store ids and purchase arguments.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id { get; }
		public string storeSpecificId { get; }

		/// <summary>
		/// The type argument is ignored here, unlike Unity IAP, whose ProductDefinition keeps it in
		/// a type property.
		/// </summary>
		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public override bool Equals(object obj) => obj is ProductDefinition d && d.id == id;
		public override int GetHashCode() => id.GetHashCode();
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public decimal localizedPrice { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> m_ByStore = new Dictionary<string, string>();

		public void Add(string id, params string[] stores)
		{
			foreach (string s in stores)
				m_ByStore[s] = id;
		}

		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => m_ByStore.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public class GooglePlay
	{
		public const string Name = "GooglePlay";
	}
}
