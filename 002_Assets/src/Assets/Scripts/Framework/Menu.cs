/// <summary>
/// メインメニューのパネル.
/// </summary>
public enum Menu
{
	/// <summary>ステージ選択 (先頭のパネル)</summary>
	Select = 0,
}
