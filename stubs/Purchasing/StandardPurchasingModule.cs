// Stand-in for Unity IAP's StandardPurchasingModule, plus the test's own switch: MarkPaid is the only way anything becomes paid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
		static readonly HashSet<string> s_paid = new HashSet<string>();

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}

		// Not Unity IAP: the test's own switch. From now on the store takes payment for this product: its purchases go
		// through ProcessPurchase, and a restore reports it if it is not consumable. Nothing else makes a product paid.
		public static void MarkPaid(string productId)
		{
			s_paid.Add(productId);
		}

		// Not Unity IAP: forgets every paid product and every answer not yet given (tests start clean).
		public static void Reset()
		{
			s_paid.Clear();
			PurchasingAnswers.Clear();
		}

		internal static bool IsPaid(string productId)
		{
			return s_paid.Contains(productId);
		}
	}
}
