/*
 * Runs a purchase restore when the button is clicked. The static IsSelected flag blocks repeat
 * clicks while a restore is in progress, and a "connecting" notice is shown. Handlers are hooked
 * to PurchaseManager's restore events before Restore is called. Whichever handler fires unhooks
 * both, closes the notice and releases the flag. On success the current scene object is also sent
 * OnRestorePurchase.
 */
using UnityEngine;

/// <summary>
/// 課金リストアボタン
/// </summary>
public class MenuRestoreButton : MonoBehaviour {

	//==============================
	// staticプロパティ
	//==============================
	/// <summary>
	/// 有効判定
	/// </summary>
	public static bool IsEnable { get; set; }

	/// <summary>
	/// 選択判定
	/// </summary>
	public static bool IsSelected { get { return _isSelected; } set { _isSelected = value; } }
	/// <summary>
	/// Static, so the lock is shared by every instance of the button; it is released only by the
	/// offline branch or by one of the two restore handlers.
	/// </summary>
	private static bool _isSelected = false;

	//==============================
	// 関数
	//==============================
    /// <summary>
    /// 初期化
    /// </summary>
    void Awake() {
        IsEnable = false;
    }

    /// <summary>
    /// ボタンクリック時
    /// </summary>
	public void OnConfigOpenClick_FromNGUI() {
		Debug.Log("MenuRestoreButton OnConfigOpenClick_FromNGUI");

		// 使用不可なら処理しない
		if (IsSelected == true || AppManager.IsShowingDialog() == true) { return; }

		IsSelected = true;

		// ネットワーク接続されてなければ処理しない
		if (AppManager.CheckOnline() == true) {
			AudioManager.SeOut(SeDataIndex.SE_KETTEI);
			CommonDialog.CreateNotice("通信中...", false);

			// リストアしてみる
			PurchaseManager.OnRestoreComplete += OnRestoreComplete;
			PurchaseManager.OnRestoreError += OnRestoreError;
			PurchaseManager.Restore();
		} else {
			// Offline: the lock is released at once, with no sound or notice.
			IsSelected = false;
		}
	}

	/// <summary>
	/// リストア完了
	/// </summary>
	/// <param name="productIds">購入済み商品ID配列</param>
	private void OnRestoreComplete(string[] productIds) {
		Debug.Log("PurchaseManager　OnRestoreComplete ");

		// Both handlers are removed in either outcome, so a later click does not leave a handler
		// from this restore attached to fire again.
		PurchaseManager.OnRestoreComplete -= OnRestoreComplete;
		PurchaseManager.OnRestoreError -= OnRestoreError;

		CommonDialog.CloseForefront();

		IsSelected = false;

		AppManager.CurrentSceneObject.SendMessage("OnRestorePurchase");
	}

	/// <summary>
	/// リストア失敗
	/// </summary>
	private void OnRestoreError() {
		Debug.Log("PurchaseManager　OnRestoreError ");

		PurchaseManager.OnRestoreComplete -= OnRestoreComplete;
		PurchaseManager.OnRestoreError -= OnRestoreError;

		CommonDialog.CloseForefront();

		IsSelected = false;
	}
}
