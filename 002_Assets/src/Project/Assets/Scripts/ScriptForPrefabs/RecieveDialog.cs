/*
 * Dialog listing presents received from friends, with one row per sender and a button that sends
 * back to all of them at once. Awake registers the object as ChariStockButton.ShowingDialog,
 * Initialize builds the rows, and Start enables the broadcast button only if some row can send.
 * Closing plays the tween in reverse. When PresentManager holds received lives, closing also
 * stores a NextAction that runs after the tween finishes. That action receives those lives, adds
 * them through the plus animation and opens a new copy of this dialog listing them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンドからプレゼントを貰うダイアログ
/// </summary>
public class RecieveDialog : MonoBehaviour {

	//--------------------------------------------------------------------------
	// staticデリゲート
	//--------------------------------------------------------------------------
	private delegate void ActionHandler();	// リスターハンドル



	//--------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------
	[SerializeField] GameObject	FriendListRoot;	// 一覧プレハブのルート
	[SerializeField] UIButton		BroadcastButton;// 一括送信ボタン
	[SerializeField] TweenScale	Tweener;	// トゥイーン

	private bool	CloseTrigger { get; set; }	// クローズフラグ
	private ActionHandler	NextAction { get; set; }	// オープン後のアクション

	// フレンド一覧のデータ
	private List<FriendListItem>	ListItems { get; set; }



	//--------------------------------------------------------------------------
	// メソッド
	//--------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() {
		ListItems = new List<FriendListItem>();
		// Registers this object so the check in OnTweenFinish_FromNGUI can tell whether it is
		// still the dialog being shown.
		ChariStockButton.ShowingDialog = gameObject;
	}

	/// <summary>
	/// 開始
	/// </summary>
	void Start() {
		// During the main game the whole object tree is moved to the GameFront button layer.
		if (AppManager.CurrentSceneName == SceneName.MainGame.ToString()) {
			// メインゲーム中ならレイヤー変える（あまりよくないやり方）
			Helper.ChangeLayerRecursively(gameObject, (int)GameConstant.ButtonLayer.GameFront);
		}

		// 一括送信ボタンの有効・無効
		BroadcastButton.isEnabled = CheckEnableBroadcast();

		BroadcastButton.enabled = true;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(ArrayList presents) {
		Debug.Log("Initialize present dialog. friends -> " + presents.Count);

		// Entries sent by the player are skipped. ListItems.Count only grows for rows actually
		// shown, so rows stack 70 units apart with no gaps; for example, the third shown row sits
		// at y = -140.
		for (var i=0 ; i<presents.Count ; ++i) {
			var present = (Binding.cPresent)presents[i];
			Debug.Log("present: " + present.sentFrom + " to " + present.sentAt);

			bool isSelf = TalbetoController.checkTalbetoIdIsMine(present.sentFrom.talbetoId);

			// 自分以外を表示する
			if (isSelf == false) {
				var item = Helper.InstantiateWithParent(
							"Prefabs/FriendBattle/FriendPresentListItem", FriendListRoot, true);
				var script = item.GetComponent<FriendListItem>();
				Helper.SetPosY(item, ListItems.Count * (-70));

				script.InitWithData(present.sentFrom);
				ListItems.Add(script);
			}
		}
	}

	/// <summary>
	/// 一括送信ボタンの有効判定
	/// </summary>
	/// <returns><c>true</c>, if enable broadcast was checked, <c>false</c> otherwise.</returns>
	private bool CheckEnableBroadcast() {
		bool result = false;
		foreach (var item in ListItems) {
			// There is no early exit: the result is true if at least one row's button reports it
			// can send, and false for an empty list.
			if (item.PresentButton.CheckEnableSend() == true) {
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// 一括送信
	/// </summary>
	private void Broadcast() {
		foreach (var item in ListItems) {
			if (item.PresentButton.CheckEnableSend() == true) {
				item.PresentButton.Send();
			}
		}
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
		CloseTrigger = true;
		Tweener.PlayReverse();
	}

	/// <summary>
	/// 閉じるボタンクリック時
	/// </summary>
	public void OnCloseClick_FromNGUI() {
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		Close();

		if (PresentManager.hasLife() == true) {
			// 次は受信したライフのリストでダイアログを作りなおす
			NextAction = 
				delegate() {
					// Copied before recieveLifeList is called, so the count and the rows of the
					// new dialog still have the entries.
					var gotList = new ArrayList(PresentManager.getLifeList());

					// 回復する
					PresentManager.recieveLifeList();

					// チャリストックを回復
					ChariStockButton.StartPlusAnim(
						() => {
							// Adds one life per received entry; for example, 4 entries add 4
							// lives.
							LifeManager.AddLife(gotList.Count);
						},
						null);

					// ダイアログを作る
					var dialog = Helper.InstantiateWithParent("Prefabs/Dialogs/LifeRecieveDialog", AppManager.CurrentSceneObject, true);
					dialog.GetComponent<RecieveDialog>().Initialize(gotList);
				};
		}
	}

	/// <summary>
	/// 一括送信ボタンクリック時
	/// </summary>
	public void OnBroadcastClick_FromNGUI() {
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
        // After sending, the button is re-evaluated so it turns off once no row can send.
        if (CheckEnableBroadcast() == true && AppManager.CheckOnline() == true) {
            Broadcast();
            BroadcastButton.isEnabled = CheckEnableBroadcast();
        }
	}

    // Delegates ---->>>
	/// <summary>
	/// トゥイーン終了時
	/// </summary>
	public void OnTweenFinish_FromNGUI() {
		if (NextAction != null) {
			// NextAction runs before the destroy below, so a replacement dialog can be created
			// from inside this callback.
			NextAction();
		}

		if (CloseTrigger == true) {
			// The registration is cleared only if it still points here. A dialog opened by
			// NextAction that has already registered itself is left in place.
			if (ChariStockButton.ShowingDialog.Equals(gameObject)) {
				ChariStockButton.ShowingDialog = null;
			}

			Tweener.Reset();
			DestroyImmediate(gameObject);
		}
	}
}
