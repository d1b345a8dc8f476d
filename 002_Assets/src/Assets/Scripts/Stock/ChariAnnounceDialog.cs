/*
 * Popup that registers itself as ChariStockButton.ShowingDialog while it exists. It adjusts its
 * layer and buttons based on the current scene and store, and on the Amazon store it replaces the
 * message text. Each button plays the scale tween in reverse to close the popup and stores the
 * follow-up in NextAction. When the tween reports that it has finished, OnTweenFinish_FromNGUI
 * runs that action. If a close was requested, it then clears ShowingDialog and destroys the popup
 * immediately.
 */
using UnityEngine;


public class ChariAnnounceDialog : MonoBehaviour
{
	#region Constant Value

	#endregion

	#region Serialize Field

	[SerializeField]
	private UILabel MessageLabel;

	[SerializeField]
	private TweenScale Tweener;

	#endregion

	#region Property

	/// <summary>
	/// Set by Close. Tells OnTweenFinish_FromNGUI that this tween end should destroy the dialog.
	/// </summary>
	private bool CloseTrigger{get;set;}	// 閉じるトリガー
	/// <summary>
	/// Deferred action that runs once the closing tween has finished, not at click time.
	/// </summary>
	private ActionHandler NextAction{get;set;}	// ボタン押しての動作
	private GameObject AskButtonObj { get; set; }
	private GameObject ShopButtonObj { get; set; }

	#endregion

	#region Methods

	// --------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	// --------------------------------------------------------------------------
	private void Awake()
	{
		// Registered in Awake, so other code sees a dialog as shown from the moment it is created.
		ChariStockButton.ShowingDialog = this.gameObject;		// ダイアログ表示中を設定

		this.AskButtonObj = Helper.FindChild(this.gameObject, "ButtonAskFriend");
		this.ShopButtonObj = Helper.FindChild(gameObject, "ButtonToShop");
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 初期化(1)
	/// </summary>
	// --------------------------------------------------------------------------
	void Start()
	{
		//シーンによるレイヤー修正
		if(AppManager.CurrentSceneName == SceneName.MainGame.ToString())
		{
			// In the main game the whole hierarchy moves to the GameFront layer.
			Helper.ChangeLayerRecursively(this.gameObject, (int)GameConstant.ButtonLayer.GameFront);
		}
		else if (AppManager.CurrentSceneName == SceneName.SceneShop.ToString() || AppManager.IsAmazonStore)
		{
			// The shop button is hidden in the shop scene or on the Amazon store. The ask button
			// moves by half the vertical gap. Example: shop y = -100 and ask y = -40 give an
			// offset of -60, so ask moves down by 30 to y = -70.
			ShopButtonObj.SetActive(false);
			float offset = ShopButtonObj.transform.localPosition.y - AskButtonObj.transform.localPosition.y;
			Helper.AddPosY(AskButtonObj, offset / 2);
		}

		//amazon書き換え処理
		if (AppManager.IsAmazonStore)
		{
			// Looks up the label by child name rather than using the serialized MessageLabel
			// field.
			var messageLabel = Helper.FindChild(this.gameObject, "MessageLabel").GetComponent<UILabel>();
			messageLabel.text = "\u0008友だちからライフを貰いましょう！ " + "\n\nSNSの連携で友だちと" + "\nライフのプレゼントができます！" + "\n\n友だちをチャリ走DX2に誘って" + "\nSNS連携してみましょう！";
		}
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	// --------------------------------------------------------------------------
	void Update()
	{
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// クローズ
	/// </summary>
	// --------------------------------------------------------------------------
	private void Close()
	{
		this.CloseTrigger = true;
		// Plays the open tween backwards to close the popup. When it finishes,
		// OnTweenFinish_FromNGUI destroys the dialog.
		this.Tweener.PlayReverse();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ×ボタンを押した処理を行う (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnCloseClick_FromNGUI()
	{
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		Close();
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// ショップボタンを押した処理を行う (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnShopClick_FromNGUI()
	{
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		Close();
		// Stored only; it runs from OnTweenFinish_FromNGUI after the closing tween.
		this.NextAction = () => {
			if(AppManager.CurrentSceneName == SceneName.MainGame.ToString())
			{
				GameObject mainCamera = GameObject.Find("Main Camera");
				// In the main game this shows the help screen, removes the result buttons, turns
				// off stock button mode, then changes scene. Elsewhere the shop is shown as a
				// scene on top.
				mainCamera.GetComponent<HelpScreen>().MakeHelpScreen(1, 1, 0);		// ヘルプ表示
				mainCamera.GetComponent<ResultMenu>().removeButton();
				ChariStockButton.ChangeMode(false);
				AppManager.ChangeScene(SceneName.SceneShop.ToString());
			}
			else
			{
				AppManager.ShowScene(SceneName.SceneShop.ToString(), true);
			}
		};
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// フレンド誘いボタンを押した処理を行う (NGUI標準コレクション)
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnAskClick_FromNGUI()
	{
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		Close();
		this.NextAction = () => {
			// Opens the account-binding dialog under the current scene object once this popup is
			// gone.
			Helper.InstantiateWithParent(
				"Prefabs/Dialogs/FacebookBindDialog",
				AppManager.CurrentSceneObject,
				true
			);
		};
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// TweenFinish イベント
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnTweenFinish_FromNGUI()
	{
		// Runs for any tween end. If neither NextAction nor CloseTrigger is set, nothing happens.
		if(this.NextAction != null)
			this.NextAction();

		if(this.CloseTrigger)
		{
			// ShowingDialog is cleared only if it still points at this object, so a newer dialog's
			// registration is kept.
			if(ChariStockButton.ShowingDialog.Equals(this.gameObject))
				ChariStockButton.ShowingDialog = null;

			this.Tweener.Reset();
			// DestroyImmediate removes the object within this call, not at the end of the frame.
			UnityEngine.Object.DestroyImmediate(this.gameObject);
		}
	}
	
	#endregion

	/// <summary>
	/// Parameterless callback type used for NextAction.
	/// </summary>
	private delegate void ActionHandler();
}
