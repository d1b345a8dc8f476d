public class GameConstant
{
	/// <summary>
	/// ボタンのレイヤー
	/// </summary>
	public enum ButtonLayer
	{
		Default = 0,	// 通常のUI
		GameFront = 10,	// ゲーム画面の上のダイアログ (AppConst.NGUIDialogLayer)
	}
}
