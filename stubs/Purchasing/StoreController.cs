// Stand-in for the Google Play billing service behind Unity IAP: a purchase is declined unless the test marked the product paid
// (StandardPurchasingModule.MarkPaid); a restore reports the paid non-consumables. Answers come on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	internal sealed class StoreController : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
	{
		readonly IStoreListener m_listener;
		readonly ProductCollection m_products;

		internal StoreController(IStoreListener listener, List<ProductDefinition> definitions)
		{
			m_listener = listener;
			Product[] all = new Product[definitions.Count];
			for (int i = 0; i < all.Length; i++) {
				all[i] = new Product(definitions[i]);
			}
			m_products = new ProductCollection(all);
		}

		public void InitiatePurchase(string productId)
		{
			Product product = m_products.WithID(productId);
			if (product == null) {
				Debug.Log("IAP purchase " + productId + ": unknown product");
				return;
			}
			string id = product.definition.id;
			Debug.Log("IAP purchase " + id);
			PurchasingAnswers.Later(() => {
				if (!StandardPurchasingModule.IsPaid(id)) {
					Debug.Log("IAP purchase " + id + ": failed, " + PurchaseFailureReason.PaymentDeclined);
					m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Debug.Log("IAP purchase " + id + ": paid");
				m_listener.ProcessPurchase(new PurchaseEventArgs(product));
			});
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return this is T ? (T)(object)this : default(T);
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			Debug.Log("IAP restore");
			PurchasingAnswers.Later(() => {
				List<Product> owned = new List<Product>();
				foreach (Product p in m_products.all) {
					if (IsOwned(p.definition)) {
						owned.Add(p);
					}
				}
				Debug.Log("IAP restore: " + owned.Count + " paid");
				foreach (Product p in owned) {
					Debug.Log("IAP restore " + p.definition.id);
					m_listener.ProcessPurchase(new PurchaseEventArgs(p));
				}
				callback(true);
			});
		}

		static bool IsOwned(ProductDefinition definition)
		{
			return definition.type != ProductType.Consumable && StandardPurchasingModule.IsPaid(definition.id);
		}
	}
}
