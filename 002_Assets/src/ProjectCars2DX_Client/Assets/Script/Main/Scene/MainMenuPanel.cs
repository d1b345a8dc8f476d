// ----------------------------------------
// メインメニューのパネル クラス
// ----------------------------------------

using System;
using Binding;
using UnityEngine;

public class MainMenuPanel : MonoBehaviour
{
	private const string SpecialAttachmentPath = "Prefabs/TourSelect/StageSelectAttachmentSpecial";

	/// <summary>
	/// パネルの動作 (Stage は URL charDX2://Stage/～。それ以外は Link)
	/// </summary>
	public enum ActionType
	{
		Link,
		Stage,
	}

	/// <summary>
	/// パネルの情報
	/// </summary>
	public cRelatedItem Info { get; private set; }

	/// <summary>
	/// パネルの動作
	/// </summary>
	public ActionType Type { get; private set; }

	/// <summary>
	/// 準備完了判定 (バナー画像が設定済み)
	/// </summary>
	public bool IsReady
	{
		get { return Banner.mainTexture != null; }
	}

	/// <summary>
	/// バナー
	/// </summary>
	private UITexture Banner { get; set; }

	/// <summary>
	/// ステージ番号 (Stageのみ)
	/// </summary>
	private int StageId { get; set; }

	/// <summary>
	/// 未購入ステージの価格表示
	/// </summary>
	private GameObject SpecialAttach { get; set; }

	/// <summary>
	/// 押下時のイベント
	/// </summary>
	private Action<string> OnAction { get; set; }

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		Banner = GetComponent<UITexture>();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="index">並び順</param>
	/// <param name="item">パネルの情報</param>
	/// <param name="onAction">押下時にURLを渡すイベント</param>
	public void Initialize(int index, cRelatedItem item, Action<string> onAction)
	{
		Info = item;
		OnAction = onAction;

		Type = ActionType.Link;
		string[] actionUrls = item.url.Split(new string[] { "://" }, StringSplitOptions.None);
		if (actionUrls[0].Contains("charDX2")) {
			string[] mainUrls = actionUrls[1].Split(new string[] { "/" }, StringSplitOptions.None);
			if (mainUrls[0] == ActionType.Stage.ToString()) {
				Type = ActionType.Stage;
				StageId = int.Parse(mainUrls[1]);
				UpdateStatus();
			}
		}
	}

	/// <summary>
	/// ステージの購入状態を反映する
	/// </summary>
	public void UpdateStatus()
	{
		ShopItemInfo shopInfo = DataManager.GetShopItemInfoFromSpecialStageID(StageId);
		if (DataManager.SaveData.StagePurchasedFlagMap[shopInfo.ProductID]) {
			if (SpecialAttach != null) {
				SpecialAttach.SetActive(false);
			}
		}
		else {
			if (SpecialAttach == null) {
				SpecialAttach = Helper.InstantiateWithParent(SpecialAttachmentPath, gameObject, true);
			}
			SpecialAttach.SetActive(true);
			Helper.FindChildComponent<UILabel>(SpecialAttach, "PriceLabel", true).text = shopInfo.Price > 0 ? "￥" + shopInfo.Price : " 無料";
		}
	}

	/// <summary>
	/// クリック時
	/// </summary>
	private void OnClick()
	{
		if (AppManager.IsShowingDialog()) {
			return;
		}

		OnAction(Info.url);
	}
}
