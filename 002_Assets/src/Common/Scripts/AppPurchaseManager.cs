using UnityEngine.Purchasing;
using System.Collections.Generic;

/// <summary>
/// 【課金】ストア(Unity IAP)とのやり取りを行うクラス
/// 結果は PurchaseManager に返す
/// </summary>
public class AppPurchaseManager : SingletonMonoBehaviour<AppPurchaseManager>, IStoreListener
{
	// 残機消費アイテム（回復）
	private static readonly string[] ConsumableIDList = new string[]
	{
		PurchaseManager.ProductIDLife01,
		PurchaseManager.ProductIDLife02,
		PurchaseManager.ProductIDLife03,
		PurchaseManager.ProductIDLife04,
		PurchaseManager.ProductIDLife05,
	};

	// 残機数UP・ステージ購入（一回きり）
	private static readonly string[] NonConsumableIDList = new string[]
	{
		PurchaseManager.ProductIDMaxUp01,
		PurchaseManager.ProductIDMaxUp02,
		PurchaseManager.ProductIDMaxUp03,
		PurchaseManager.ProductIDStage01,
		PurchaseManager.ProductIDStage02,
		PurchaseManager.ProductIDStage03,
		PurchaseManager.ProductIDStage04,
	};

	// 復元成功 (Android Nativeからの通知と同じ形式)
	private const string ResultRestoreSuccess = "QuerySuccess";

	// 通知の区切り
	private const string CallbackSeparator = "<#>";

	/// <summary>
	/// ストア (初期化が済むまではnull)
	/// </summary>
	private IStoreController Controller { get; set; }

	/// <summary>
	/// ストアの拡張機能
	/// </summary>
	private IExtensionProvider Extensions { get; set; }

	/// <summary>
	/// 復元中か
	/// </summary>
	private bool IsRestoring { get; set; }

	/// <summary>
	/// 復元されたプロダクトID
	/// </summary>
	private List<string> _restoredIDList = new List<string>();

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		CheckInstance();
	}

	/// <summary>
	/// ストアを初期化する
	/// </summary>
	void Start()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (string productId in ConsumableIDList)
		{
			builder.AddProduct(productId, ProductType.Consumable);
		}
		foreach (string productId in NonConsumableIDList)
		{
			builder.AddProduct(productId, ProductType.NonConsumable);
		}

		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// 【課金】購入を開始する
	/// </summary>
	/// <param name="productId">プロダクトID</param>
	public void ButItem(string productId)
	{
		if (Controller == null)
		{
			PurchaseManager.Instance.ErrorBuyingItem();
			return;
		}

		Controller.InitiatePurchase(productId);
	}

	/// <summary>
	/// 【課金】購入済みアイテムの復元を開始する
	/// </summary>
	public void restoreItem()
	{
		if (Controller == null)
		{
			PurchaseManager.Instance.ErrorRestore();
			return;
		}

		IsRestoring = true;
		_restoredIDList.Clear();
		Extensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(OnRestoreFinished);
	}

	/// <summary>
	/// 復元の終了
	/// </summary>
	/// <param name="success">成功したか</param>
	private void OnRestoreFinished(bool success)
	{
		IsRestoring = false;

		if (success)
		{
			// 復元したアイテムは、Android Nativeの復元成功と同じ経路で購入済みフラグに反映する
			PurchaseManager.Instance.CallbackFromNative(ResultRestoreSuccess + CallbackSeparator + string.Join(",", _restoredIDList.ToArray()));
		}
		else
		{
			PurchaseManager.Instance.ErrorRestore();
		}
	}

	/// <summary>
	/// ストアの初期化完了
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Controller = controller;
		Extensions = extensions;
	}

	/// <summary>
	/// ストアの初期化失敗
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Controller が null のままなので、購入・復元はそれぞれエラーとして PurchaseManager に返る
	}

	/// <summary>
	/// 購入（復元）されたアイテムの処理
	/// 消費系はここで消費される
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		string productId = e.purchasedProduct.definition.id;

		if (IsRestoring)
		{
			_restoredIDList.Add(productId);
		}
		else
		{
			PurchaseManager.Instance.CompleteBuyingItem(productId);
		}

		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// 購入失敗 (通信中の表示は PurchaseManager の呼び出し側が閉じる)
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		PurchaseManager.Instance.ErrorBuyingItem();
	}
}
