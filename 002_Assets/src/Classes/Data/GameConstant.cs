public class GameConstant
{
	/// <summary>
	/// ボタンのレイヤー
	/// </summary>
	public enum ButtonLayer
	{
		Default = 0,	// 通常のUI
		GameFront = AppConst.NGUIDialogLayer,	// ゲーム画面の上のダイアログ
	}
}
