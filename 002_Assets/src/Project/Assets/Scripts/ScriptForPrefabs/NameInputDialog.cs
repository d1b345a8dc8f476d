/*
 * Dialog that lets the player enter a display name, checks it, sends it to the server and stores
 * it locally once the server calls back. Confirm rejects empty or NgWords-matched input with an
 * error sound. When online, it keeps the text in TempName, starts the asynchronous update and
 * subscribes OnUpdateDisplayName, which writes TempName into the save data, saves and unsubscribes
 * itself. Closing plays the scale tween in reverse, and OnTweenFinish_FromNGUI destroys the object
 * once the close flag is set.
 */
using UnityEngine;

/// <summary>
/// 名前入力ダイアログ
/// </summary>
public class NameInputDialog : MonoBehaviour
{
	//--------------------------------------------------------------------------
	// staticデリゲート
	//--------------------------------------------------------------------------
	private delegate void ActionHandler();	// リスターハンドル



	//--------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------
	[SerializeField] UILabel	MessageLabel;		// メッセージラベル
	[SerializeField] TweenScale	Tweener;			// トゥイーン
	[SerializeField] UIInput	NameInput;			// 名前入力フィールド

	private bool	CloseTrigger { get; set; }		// クローズフラグ
	private ActionHandler	NextAction { get; set; }// オープン後のアクション
	private string			TempName { get; set; }	// 入力文字保持用

	private GameObject		AskButtonObj { get; set; }

	private GameObject		ShopButtonObj { get; set; }



	//--------------------------------------------------------------------------
	// メソッド
	//--------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() {

		// ボタンのオブジェクトを取得
		AskButtonObj  = Helper.FindChild(gameObject, "ButtonAskFriend");
		ShopButtonObj = Helper.FindChild(gameObject, "ButtonToShop");
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start() {
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update() {
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	private void Close() {
		// The flag must be set before the reverse tween starts, so the tween-finished callback
		// knows to destroy the dialog instead of treating the tween as a finished open.
		CloseTrigger = true;
		Tweener.PlayReverse();
	}

	/// <summary>
	/// 表示名の更新後処理
	/// </summary>
	private void OnUpdateDisplayName() {
		// Saves TempName, which holds the text taken at confirm or at a later submit, not whatever
		// is in the field when the server answers.
		DataManager.SaveData.UserName = TempName;
		DataManager.Save();

		TalbetoController.asyncUpdateDisplayNameCallback -= this.OnUpdateDisplayName;
	}

	/// <summary>
	/// 閉じるボタンクリック時
	/// </summary>
	public void OnCloseClick_FromNGUI() {
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		Close();
	}

	/// <summary>
	/// 確定ボタンクリック時
	/// </summary>
	public void OnConfirmClick_FromNGUI() {
		// Empty input or text matched by NgWords only plays the error sound; nothing is sent. If
		// offline, nothing happens at all.
		if (NgWords.CheckNg(NameInput.value) == true || NameInput.value.Length == 0) {
			AudioManager.SeOut(SeDataIndex.SE_ERROR);
		}
		// ネットワーク接続されてなければ処理しない
		else if (AppManager.CheckOnline() == true) {
			AudioManager.SeOut(SeDataIndex.SE_KETTEI);
			// Kept so the callback can save the name that was sent.
			TempName = NameInput.value;
			TalbetoController.asyncUpdateDisplayName(NameInput.value);

			TalbetoController.asyncUpdateDisplayNameCallback += this.OnUpdateDisplayName;
		}
	}

	/// <summary>
	/// 名前入力エリアからフォーカス外れた時
	/// </summary>
	public void OnInputSubmit_FromNGUI() {
		TempName = NameInput.value;
	}

    // Delegates ---->>>
	/// <summary>
	/// トゥイーン終了時
	/// </summary>
	public void OnTweenFinish_FromNGUI() {
		if (NextAction != null) {
			NextAction();
		}

		if (CloseTrigger == true) {
			// The tween is reset and the object is destroyed inside this callback;
			// DestroyImmediate removes it now rather than at frame end.
			Tweener.Reset();
			DestroyImmediate(gameObject);
		}
	}
}
