/*
 * Shop tile for one item, whose ID is set in the inspector. Start waits for the database, loads
 * the item's info and calls Setup. Setup classifies the product as a life pack or a life-max
 * upgrade, swaps an upgrade for the next unbought one, decides whether it is sold out and fills
 * the labels. Update calls Setup again whenever the life stock (life minus life max) changes. A
 * click locks all panes through the static IsSelected, hooks PurchaseManager's completion and
 * error events and starts the purchase. The handlers unhook both, close the notice and release the
 * lock; a completed purchase also applies the item's effect and refreshes the tile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ショップのアイテムペイン
/// </summary>
public class ShopItemPane : MonoBehaviour {
	//--------------------------------------------------------------------------
	// Enumタイプ	
	//--------------------------------------------------------------------------
	// アイテムタイプ
	private enum ItemType {
		LifeAddition,	// ライフ回復
		LifeMaxUp,		// 上限撤廃
	}



	//--------------------------------------------------------------------------
	// staticプロパティ
	//--------------------------------------------------------------------------
	/// <summary>
	/// 購入中判定
	/// </summary>
	public static bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }
	/// <summary>
	/// Static, so one purchase in progress blocks clicks on every pane.
	/// </summary>
	private static bool _isSelected = false;



	//--------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------
	// アイテムID
	[SerializeField] int ItemID;

	// アイテムタイプ
	private ItemType	Type { get; set; }		

	// サムネイル
	private UISprite	ThumbnailSprite { get; set; }

	// タイトル
	private UILabel TitleLabel { get; set; }

	// 概要
	private UILabel DescriptionLabel { get; set; }

	// 価格
	private UILabel PriceLabel { get; set; }

	// 商品情報
	private ShopItemInfo Info { get; set; }

	// 在庫切れ判定
	private bool IsSoldOut { get; set; }

	// ライフの在庫数チェック用変数
	private int PrevStock { get; set; }
	
	

	//--------------------------------------------------------------------------
	// メソッド
	//--------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() {
		// スプライト探索
		ThumbnailSprite		= Helper.FindChildComponent<UISprite>(gameObject, "ThumbnailSprite");
		TitleLabel			= Helper.FindChildComponent<UILabel>(gameObject, "TitleLabel");
		DescriptionLabel	= Helper.FindChildComponent<UILabel>(gameObject, "DescriptionLabel");
		PriceLabel			= Helper.FindChildComponent<UILabel>(gameObject, "PriceLabel");
	}

	/// <summary>
	/// 開始
	/// </summary>
	IEnumerator Start() {
		// データベースロード完了待ち
		while (DataManager.IsReadyDatabase == false) {
			// Yields one frame per check; Start reaches GetShopItemInfo only after DataManager
			// reports the database ready.
			yield return 0;
		}

		// 商品情報を取得
		Info = DataManager.GetShopItemInfo(ItemID);
		Setup();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update() {
		// Stock is life above the maximum. For example, 8 lives with a maximum of 5 gives 3; below
		// the maximum it is negative.
		var stock = LifeManager.Life() - LifeManager.LifeMax();

		// 在庫数が変わっていたら再更新処理でボタンの状態を変化させる
		if (stock != PrevStock) {
			Setup();
		}

		PrevStock = stock;
	}

	/// <summary>
	/// 親のポップアップパネルが開かれた時
	/// </summary>
	public void Setup() {
		Debug.Log("Setup: " + ItemID);
		// アイテム種類
		switch (Info.ProductID) {
			case "dxlife1":
			case "dxlife5":
			case "dxlife10":
			case "dxlife30":
			case "dxlife50":
				Type = ItemType.LifeAddition;
			break;

			case "dxlifeup_1":
			case "dxlifeup_2":
			case "dxlifeup_3":
				Type = ItemType.LifeMaxUp;
			break;

			// A product ID not listed logs an error and leaves Type as it was.
			default: Debug.LogError("ERROR ShopItemPane.Setup(): Invalid itemId -> " + ItemID); break;
		}

		// 購入済みの上限解除アイテムがあった場合にはID情報を更新
		if (Type == ItemType.LifeMaxUp) {
			var count = DataManager.SaveData.GetPurchasedLifeMaxCount();

			// Upgrades are offered in LifeMaxIDList order, with the purchase count choosing the
			// next ID; for example, with three IDs and one bought, index 1 is used. Once the count
			// reaches the list length, the last ID is kept and marked sold out. Info and ItemID
			// are then replaced, so the tile represents that product.
			var upperProductId = PurchaseManager.LifeMaxIDList[PurchaseManager.LifeMaxIDList.Length-1];
			if (count >= PurchaseManager.LifeMaxIDList.Length) {
				IsSoldOut = true;

			} else {
				upperProductId = PurchaseManager.LifeMaxIDList[count];
			}

			Info = DataManager.GetShopItemInfoFromProductID(upperProductId);
			ItemID = Info.Id;
		}


		// 購入可能かの判定
		if (Type == ItemType.LifeAddition) {
			var currentStock = LifeManager.Life() - LifeManager.LifeMax();

			// Packs with Param 99 or more sell only while IsStockMaxEconomy holds. Smaller packs
			// are sold out if they would push the stock past 99; for example, stock 95 plus a pack
			// of 5 gives 100.
			if (Info.Param >= 99) {
				IsSoldOut = (IsStockMaxEconomy() == false);
			} else {
				IsSoldOut = (currentStock + Info.Param) > 99;
			}
		}

		// 商品情報の反映
		TitleLabel.text = Info.DisplayName.Replace("\\n", "\n");
		DescriptionLabel.text = Info.Description.Replace("\\n", "\n");
		// Sold out overrides the price text, and a price of 0 is shown as free.
		PriceLabel.text = "￥" + Info.Price;	// 円表記

		// 特殊表現の反映
		if (IsSoldOut == true) {
			PriceLabel.text = "  SOLD OUT";
		
		} else if (Info.Price == 0) {
			PriceLabel.text = " 無料";
		}
	}

	private void ItemPurchasedEffect() {
		// アイテム種類
		switch (Info.ProductID) {
			case "dxlife1":	
			case "dxlife5":
			case "dxlife10":
			case "dxlife30":
				ChariStockButton.StartPlusAnim(
					() => {
						LifeManager.AddLife(Info.Param);
					},
					null);
			break;

			case "dxlife50": 
			{
				// This product adds a fixed 99999 instead of its Param.
				int fill = 99999;
				ChariStockButton.StartPlusAnim(
					() => {
						LifeManager.AddLife(fill);
					},
					null);
			}
				
			break;

			case "dxlifeup_1":	// 上限を増やす
			case "dxlifeup_2":
			case "dxlifeup_3":
				// The maximum is raised immediately, while the added lives and the fill happen in
				// the callback passed to StartPlusAnim.
				LifeManager.AddLifeMax(Info.Param);

				// Copied into a local because the Setup call after this effect can replace Info
				// with the next upgrade before the callback runs.
				int addValue = Info.Param;
				ChariStockButton.StartPlusAnim(
					() => {
						LifeManager.AddLife(addValue);
						LifeManager.FillLife();
					},
					null);
			break;

			default: Debug.LogError("ERROR ShopItemPane.Setup(): Invalid itemId -> " + ItemID); break;
		}
	}

	/// <summary>
	/// クリック時
	/// </summary>
	void OnClick() {
		// 他のアイテムが選択中なら処理しない
		if (IsSelected == true || AppManager.IsShowingDialog() == true) { return; }

		// Set before the sold-out and online checks; each branch that does not start a purchase
		// clears it again.
		IsSelected = true;

		// 購入不可なら処理しない
		if (IsSoldOut == true) {
			AudioManager.SeOut(SeDataIndex.SE_ERROR);
			IsSelected = false;
		}
		// ネットワーク接続されてなければ処理しない
		else if (AppManager.CheckOnline() == true) {
			AudioManager.SeOut(SeDataIndex.SE_KETTEI);
			CommonDialog.CreateNotice("通信中...", false);

			// 購入してみる
			PurchaseManager.OnPurchaseComplete += OnPurchaseComplete;
			PurchaseManager.OnPurchaseError += OnPurchaseError;
			PurchaseManager.Purchase(Info.ProductID);

		} else {
			IsSelected = false;
		}
	}

	/// <summary>
	/// ショップでのアイテム購入成功
	/// </summary>
	/// <param name="productId">商品ID</param>
	/// <param name="purchaseTime">Purchase time.</param>
	private void OnPurchaseComplete(string productId, DateTime purchaseTime) {
		// A life-max upgrade is marked as bought in the save data and saved before the handlers
		// are removed and the tile is refreshed.
		if (Type == ItemType.LifeMaxUp) {
			// 購入済みにしておく
			DataManager.SaveData.LifeMaxPurchasedFlagMap[productId] = true;
			DataManager.Save();
		}

		PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
		PurchaseManager.OnPurchaseError -= OnPurchaseError;

		CommonDialog.CloseForefront();
		IsSelected = false;

		ItemPurchasedEffect();
		Setup();
	}

	/// <summary>
	/// ショップでのアイテム購入に失敗
	/// </summary>
	private void OnPurchaseError() {
		PurchaseManager.OnPurchaseComplete -= OnPurchaseComplete;
		PurchaseManager.OnPurchaseError -= OnPurchaseError;

		CommonDialog.CloseForefront();
		IsSelected = false;
	}

	/// <summary>
	/// 経済的にマルなライフパックを購入中か確認
	/// </summary>
	/// <returns><c>true</c>, if stock max economy was ised, <c>false</c> otherwise.</returns>
	private bool IsStockMaxEconomy() {
		// 現在のストック数
		int stockLifeNum = LifeManager.Life() - LifeManager.LifeMax();

		// 回復可能なライフ数
		int rest = (stockLifeNum > 0) ? 0 : LifeManager.LifeMax() - LifeManager.Life();

		// For example, life 8 and max 5 give stock 3, rest 0 and buyingCount 96; life 3 and max 5
		// give stock -2, rest 2 and buyingCount 103.
		float buyingCount = 99 - stockLifeNum + rest;		// 買うライフ数

		// Lives per unit of this pack's price, compared with each smaller pack's Param/Price.
		// Returns true as soon as this pack is at least as good as any one of them, and false if
		// it beats none.
		float basePrice = buyingCount / Info.Price;	// 基本費用率

		foreach (var item in DataManager.ShopItemInfoMap.Values) {
			switch (item.ProductID) {
			case "dxlife1":
			case "dxlife5":
			case "dxlife10":
			case "dxlife30":
				// 他のライフパック以上にお得なら購入可能
				if (basePrice >= ((float)item.Param / (float)item.Price)) {
					return true;
				}
				break;
			default :
				break;
			}
		}
		return false;
	}

	public void test() {
		Setup();
	}
}
