using System;

/// <summary>
/// 商品の種類.
/// </summary>
public enum ShopItemType
{
	/// <summary>ライフ追加 (消費型)</summary>
	LifeAddition,
	/// <summary>ライフ上限アップ (一回きり)</summary>
	LifeMax,
	/// <summary>ステージ (一回きり)</summary>
	Stage,
}

/// <summary>
/// 課金処理で扱う商品の種類 (ShopItemInfo.Type と比較する).
/// </summary>
public static class ShopType
{
	/// <summary>ステージ</summary>
	public const int Stage = (int)ShopItemType.Stage;
	/// <summary>ライフ上限アップ</summary>
	public const int Life = (int)ShopItemType.LifeMax;
}

/// <summary>
/// 商品情報.
/// ※ データベースの商品1件分。
/// </summary>
[Serializable]
public class ShopItemInfo
{
	/// <summary>商品 ID</summary>
	public int Id;

	/// <summary>ストアのプロダクト ID</summary>
	public string ProductID;

	/// <summary>商品の種類 (ShopItemType)</summary>
	public int Type;

	/// <summary>パラメータ (ライフ追加:追加数 99以上で満タン, ライフ上限アップ:増加数, ステージ:ステージ番号)</summary>
	public int Param;

	/// <summary>価格(円) 0 なら無料</summary>
	public int Price;

	/// <summary>表示名 (改行は \n)</summary>
	public string DisplayName;

	/// <summary>説明 (改行は \n)</summary>
	public string Description;

	/// <summary>配信情報 (改行は \n)</summary>
	public string Distribution;
}
