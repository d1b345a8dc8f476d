// Stand-in for Unity IAP's UnityPurchasing: Initialize answers the listener on the next frame with the products asked for.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			List<ProductDefinition> definitions = new List<ProductDefinition>(builder.products);
			Debug.Log("IAP initialize: " + definitions.Count + " products");
			PurchasingAnswers.Later(() => {
				if (definitions.Count == 0) {
					Debug.Log("IAP initialize failed: " + InitializationFailureReason.NoProductsAvailable);
					listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
					return;
				}
				StoreController controller = new StoreController(listener, definitions);
				Debug.Log("IAP initialized");
				listener.OnInitialized(controller, controller);
			});
		}
	}
}
