/*
 * Popup shown when no lives are left. It sends a "LifeZero" analytics screen and registers itself
 * as ChariStockButton.ShowingDialog. Every frame it rewrites its message with the time left until
 * the next recovery. Its buttons start the reverse scale tween to close it and store the follow-up
 * action. The Ask button opens the friend-present dialog if a Facebook or Twitter account is
 * bound, and the binding dialog otherwise. OnTweenFinish_FromNGUI runs the stored action, then
 * clears the registration and destroys the popup once a close has been requested.
 */
using UnityEngine;


public class ChariEmptyDialog : MonoBehaviour
{
	#region Constant Value

	/// <summary>
	/// The {0} slot receives the remaining-time string from LifeManager.
	/// </summary>
	private const string MessageFormat = "次の回復までの時間\n{0}";
	
	#endregion

	#region Serialize Field

	[SerializeField]
	private UILabel MessageLabel;

	[SerializeField]
	private TweenScale Tweener;
	
	#endregion

	#region Property

	private bool CloseTrigger{get;set;}	// 閉じるトリガー
	/// <summary>
	/// Deferred follow-up that OnTweenFinish_FromNGUI runs after the closing tween.
	/// </summary>
	private ActionHandler NextAction{get;set;}	// ボタン押しての動作
	
	#endregion

	#region Methods

	// --------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	// --------------------------------------------------------------------------
	private void Awake()
	{
		// Registered in Awake, so the dialog counts as shown as soon as it exists.
		ChariStockButton.ShowingDialog = this.gameObject;		// ダイアログ表示中を設定

        // Sent once for each time the dialog is created.
        ChariGoogleAnalytics.SendScreen("LifeZero");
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
			// Puts the dialog on the GameFront layer when it appears during the main game.
			Helper.ChangeLayerRecursively(this.gameObject, (int)GameConstant.ButtonLayer.GameFront);
		}

		this.MessageLabel.text = string.Format(MessageFormat, LifeManager.GetLifeIncrementalRestTimeString());
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// 更新
	/// </summary>
	// --------------------------------------------------------------------------
	void Update()
	{
		// Rewritten every frame so the countdown stays current while the dialog is open.
		this.MessageLabel.text = string.Format(MessageFormat, LifeManager.GetLifeIncrementalRestTimeString());
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// クローズ
	/// </summary>
	// --------------------------------------------------------------------------
	private void Close()
	{
		this.CloseTrigger = true;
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
		// Same steps as Close, written out directly. No NextAction is set, so the tween end only
		// destroys the dialog.
		this.CloseTrigger = true;
		this.Tweener.PlayReverse();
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
		this.NextAction = () => {
			if(AppManager.CurrentSceneName == SceneName.MainGame.ToString())
			{
				GameObject mainCamera = GameObject.Find("Main Camera");
				mainCamera.GetComponent<HelpScreen>().MakeHelpScreen(1, 1, 0);		// ヘルプ表示
				mainCamera.GetComponent<ResultMenu>().removeButton();
				// Turns off stock button mode before the scene change, after the help screen is
				// shown and the result buttons are removed.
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
		// Either bound account leads to the friend-present dialog. Otherwise the user is sent to
		// bind an account first.
		if(TalbetoController.hasBindedFacebook() || TalbetoController.hasBindedTwitter())
		{
			Close();
			this.NextAction = () => {
				Helper.InstantiateWithParent(
					"Prefabs/Dialogs/FriendPresentDialog",
					AppManager.CurrentSceneObject,
					true
				);
			};
		}
		else
		{
			Close();
			this.NextAction = () => {
				Helper.InstantiateWithParent(
					"Prefabs/Dialogs/FacebookBindDialog",
					AppManager.CurrentSceneObject,
					true
				);
			};
		}
	}

	// --------------------------------------------------------------------------
	/// <summary>
	/// TweenFinish イベント
	/// </summary>
	// --------------------------------------------------------------------------
	public void OnTweenFinish_FromNGUI()
	{
		// The stored action runs before the dialog is torn down.
		if(this.NextAction != null)
			this.NextAction();

		if(this.CloseTrigger)
		{
			// Clears ShowingDialog only if it still points at this dialog.
			if(ChariStockButton.ShowingDialog.Equals(this.gameObject))
				ChariStockButton.ShowingDialog = null;
			
			this.Tweener.Reset();
			// Resets the tween, then destroys the object within this call.
			UnityEngine.Object.DestroyImmediate(this.gameObject);
		}
	}
	
	#endregion

	/// <summary>
	/// Parameterless callback type used for NextAction.
	/// </summary>
	private delegate void ActionHandler();
}
