/*
 * Sets up the shop screen. It widens the scroll list's clipping area on screens wider than the
 * reference aspect and clears the shared item-selection flag. When the scene opens, and again when
 * a purchase restore succeeds, it asks every ShopItemPane, including inactive ones, to rebuild
 * itself.
 */
using UnityEngine;

/*
/// <summary>
/// Shop Scene
/// </summary>
*/
public class SceneShop : AbstractSceneBase {
	
	private const float ClippingAreaWidth = 1000f;
	
	private UIPanel ClippingPanel { get; set; }
	private UIDraggablePanel ScrollList { get; set; }
	
	private void Awake() {
		ClippingPanel = Helper.FindChildComponent<UIPanel>(this.gameObject, "ScrollList");
		ScrollList = Helper.FindChildComponent<UIDraggablePanel>(this.gameObject, "ScrollList");
	}
	
	private void Start() {

		AudioManager.BgmOut(BgmDataIndex.TITLE);
		
		float referenceRatio = 0.666666666666667f;//640.0f / 960.0f;
		float currentRatio = (float)Screen.height / (float)Screen.width;
		float UIMagni = 1.0f;
		if(currentRatio >= referenceRatio) {
		}
		else {
			// Only screens wider than the reference get a larger clip width. For example, 1136x640
			// gives 0.5634, so UIMagni is about 1.183 and the width is about 1183. A 1024x768
			// screen (0.75) keeps 1000.
			UIMagni = referenceRatio / currentRatio;
		}
		ClippingPanel.clipRange = new Vector4(0f, 0f, ClippingAreaWidth * UIMagni, 640f);
		
		// The selection flag is static, so it is cleared here before any pane can be picked.
		ShopItemPane.IsSelected = false;
		TransactionManager.Hide();
	}
	
	/*
	/// <summary>
	/// シーンを開始する処理.
	/// </summary>
	*/
	public override void OpenScene() {
		ShopItemPane.IsSelected = false;
		// パネルのセットアップ
		foreach (ShopItemPane panel in GetComponentsInChildren(typeof(ShopItemPane), true)) {
			// Setup runs on panes in inactive children too, because the search passes true.
			panel.Setup();
		}
		TransactionManager.Hide();
	}

	/*
	/// <summary>
	/// シーンを終了するときの処理.
	/// </summary>
	*/
	public override void CloseScene() {
	}
	
	private void Update() {
	}
	
	/*
	/// <summary>
	/// 購入復元が成功した時に呼ばれる.
	/// </summary>
	*/
	private void OnRestorePurchase() {
		foreach (ShopItemPane panel in GetComponentsInChildren(typeof(ShopItemPane), true)) {
			panel.Setup();
		}
	}
}
