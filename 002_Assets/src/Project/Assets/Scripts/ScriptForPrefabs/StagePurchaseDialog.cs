/*
 * Purchase-confirmation dialog built from a prefab. CreateConfirm instantiates it under the
 * current scene object, gives its UIPanel a depth above existing dialogs and records it in a
 * static list. It then fills in the price, title, distribution and message texts and the confirm
 * callback. CloseForefront and IsExistActiveDialog search that list, and Close removes the
 * instance from it before destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージ購入
/// </summary>
public class StagePurchaseDialog : MonoBehaviour {
	private const string OriginalPrefabPath = "Prefabs/Dialogs/StagePurchaseDialog";
	private const int DialogDefaultDepth = 10;

	/// <summary>
	/// Static registry of open dialogs; entries are added only by CreateDialog and removed only by
	/// Close.
	/// </summary>
	private static List<StagePurchaseDialog> _dialogList = new List<StagePurchaseDialog>();



	//--------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------
	private UILabel	LabelPrice			{ get; set; }
	private UILabel	LabelTitle			{ get; set; }
	private UILabel	LabelDistribution	{ get; set; }
	private UILabel	LabelMessage		{ get; set; }
	private UIButton ButtonPurchase		{ get; set; }
	private UIButton ButtonClose		{ get; set; }
	private WorkerManager WorkerMng		{ get; set; }

	/// <summary>
	/// 閉じるボタンで消えるか
	/// </summary>
	public bool			IsCloseWithDestroy	{ get; set; }	// True：Destroy False：何もしない
	/// <summary>
	/// Like the other text properties, a value set while its label is null is discarded, and the
	/// getter returns the old value.
	/// </summary>
	public string		PriceText			{
		get { return _priceText; }
		set {
			if (LabelPrice == null) { return; }

			_priceText = value;
			LabelPrice.text = _priceText;
		}
	}
	private string		_priceText			= "￥0";
	public string		TitleText			{
		get { return _titleText; }
		set {
			if (LabelTitle == null) { return; }

			_titleText = value;
			LabelTitle.text = _titleText;
		}
	}
	private string		_titleText			= string.Empty;
	public string		DistributionText	{
		get { return _distributionText; }
		set {
			if (LabelDistribution == null) { return; }

			_distributionText = value;
			LabelDistribution.text = _distributionText;
		}
	}
	private string		_distributionText	= string.Empty;
	public string		MessageText			{
		get { return _messageText; }
		set {
			if (LabelMessage == null) { return; }

			_messageText = value;
			LabelMessage.text = _messageText;
		}
	}
	private string		_messageText		= string.Empty;
	private string		_inputText			= string.Empty;

	//--------------------------------------------------------------------------
	// デリゲート
	//--------------------------------------------------------------------------

	/// <summary>
	/// ボタンハンドラ
	/// </summary>
	public delegate void DialogButtonCallback();
	
	/// <summary>
	/// クローズボタンのハンドル
	/// </summary>
	public DialogButtonCallback OnCloseClick { private get; set; }

	/// <summary>
	/// 確定ボタンのハンドル
	/// </summary>
	public DialogButtonCallback OnPositiveClick { private get; set; }



	//--------------------------------------------------------------------------
	// 確認型ダイアログ
	//--------------------------------------------------------------------------
	public static StagePurchaseDialog CreateConfirm(
		string price,
		string title, 
		string distribution,
		string message,
		DialogButtonCallback positiveCallback,
		bool isExistClose = true
	) {
		var script = CreateDialog();
		// The texts only take effect if Awake has already found the labels and the close button on
		// the new instance.
		script.SetConfirm(price, title, distribution, message, positiveCallback, isExistClose);
		return script;
	}

	/// <summary>
	/// 確認型ダイアログを設定
	/// </summary>
	/// <param name="title">ダイアログタイトル</param>
	/// <param name="message">メッセージ</param>
	/// <param name="positiveCallback">確定ボタンのコールバック</param>
	/// <param name="isExistClose">閉じるボタンがいるか</param>
	public void SetConfirm(
		string price,
		string title,
		string distribution,
		string message,
		DialogButtonCallback positiveCallback,
		bool isExistClose = true
	) {
		PriceText = price;
		TitleText = title;
		DistributionText = distribution;
		MessageText = message;
		OnPositiveClick = positiveCallback;
		// isExistClose only hides the close button; it does not change IsCloseWithDestroy.
		ButtonClose.gameObject.SetActive(isExistClose);
	}
	#region UNITY_MONOBEHAVIOUR
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		// ラベル類の検索
		LabelPrice			= Helper.FindChildComponent<UILabel>(gameObject, "PriceLabel");
		LabelTitle			= Helper.FindChildComponent<UILabel>(gameObject, "TitleLabel");
		LabelDistribution	= Helper.FindChildComponent<UILabel>(gameObject, "DistributionLabel");
		LabelMessage		= Helper.FindChildComponent<UILabel>(gameObject, "MessageLabel");
		ButtonPurchase		= Helper.FindChildComponent<UIButton>(gameObject, "ButtonPurchase");
		ButtonClose			= Helper.FindChildComponent<UIButton>(gameObject, "ButtonClose");

		// ワーカー初期化
		WorkerMng = new WorkerManager();

		// 閉じるボタンで消えるように設定
		IsCloseWithDestroy = true;
	}
	#endregion
	public void Close() {
		foreach (var s in _dialogList) {
			if (s == this) {
				// The loop breaks right after Remove, because continuing a foreach over a list
				// that was just changed throws.
				_dialogList.Remove(s);
				break;
			}
		}

		// Destroy finishes at frame end, but the instance is already out of the list, so
		// CloseForefront cannot pick it again.
		Destroy(gameObject);
	}

	/// <summary>
	/// フォアグラウンドのダイアログを閉じる
	/// </summary>
	public static void CloseForefront() {
		StagePurchaseDialog dialog = null;
		UIPanel panel = null;

		foreach (var d in _dialogList) {
			var p = d.gameObject.GetComponent<UIPanel>();
			// Keeps the dialog with the greatest panel depth; on equal depths the earlier entry
			// wins. With an empty list nothing is closed.
			if (dialog == null || p.depth > panel.depth) {
				dialog = d;
				panel = p;
			}
		}

		if (dialog != null) {
			dialog.Close();
		}
	}

	/// <summary>
	/// アクティブなダイアログが存在する場合、TRUEを返します
	/// </summary>
	/// <returns><c>true</c> if this instance is exist active dialog; otherwise, <c>false</c>.</returns>
	public static bool IsExistActiveDialog() {
		foreach (var s in _dialogList) {
			// Listed dialogs whose object is inactive in the hierarchy do not count.
			if (s.gameObject.activeInHierarchy) {
				return true;
			}
		}

		return false;
	}


	//--------------------------------------------------------------------------
	// 関数
	//--------------------------------------------------------------------------
	/// <summary>
	/// ダイアログの生成
	/// </summary>
	/// <returns>生成したダイアログのスクリプト</returns>
	private static StagePurchaseDialog CreateDialog() {

		// 表示数
		var dialogNum = FindObjectsOfType<StagePurchaseDialog>().Length;

		// プレハブの読み込みと生成
		var dialogRes = Helper.InstantiateWithParent(OriginalPrefabPath, AppManager.CurrentSceneObject, false);

		// 生成されたオブジェクトのUIPanelでDepth値を決定
		var script = dialogRes.GetComponent<StagePurchaseDialog>();
		var panel = script.gameObject.GetComponent<UIPanel>();

		// dialogNum is counted before this instance exists, so depth is 10 plus the dialogs
		// already found; for example, two open dialogs give 12, placing the new one above them.
		panel.depth = dialogNum + DialogDefaultDepth;

		// 生成したダイアログのスクリプトをstatic配列に格納しておく
		_dialogList.Add(script);
		return script;
	}



	//--------------------------------------------------------------------------
	// デリゲート
	//--------------------------------------------------------------------------
	public void OnClickClose_FromNGUI() {
		AudioManager.SeOut(SeDataIndex.SE_CANCEL);
		// The close callback runs first; the dialog is then closed unless IsCloseWithDestroy has
		// been cleared.
		if (OnCloseClick != null) {
			OnCloseClick();
		}
		if (IsCloseWithDestroy == true) {
			Close();
		}
	}

	public void OnClickPositive_FromNGUI() {
		AudioManager.SeOut(SeDataIndex.SE_KETTEI);
		// When a positive callback is set, the dialog is not closed here; it stays until something
		// calls Close or CloseForefront.
		if (OnPositiveClick != null) {
			OnPositiveClick();

		} else {
			Close();
		}
	}
}
