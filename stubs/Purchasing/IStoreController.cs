// Stand-in for Unity IAP's IStoreController and its extensions (IExtensionProvider, IGooglePlayStoreExtensions with RestoreTransactions).
using System;

namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreExtension
	{
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IGooglePlayStoreExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}
}
