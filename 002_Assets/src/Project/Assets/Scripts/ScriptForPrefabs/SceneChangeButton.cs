using UnityEngine;

/// <summary>
/// シーンチェンジボタン
/// </summary>
public class SceneChangeButton : MonoBehaviour {

	//==============================
	// プロパティ
	//==============================
	// 遷移先のシーン名
	public SceneName	TargetScene;

	// True:前の画面を保持 False:前の画面を削除
	public bool			IsCacheCurrent = true;

	//==============================
	// 関数
	//==============================
	/// <summary>
	/// ボタンクリック時
	/// </summary>
	void OnClick() {
		// True keeps the current scene through ShowScene; false replaces it through ChangeScene.
		if (IsCacheCurrent == true) {
			AppManager.ShowScene(TargetScene.ToString(), true);

		} else {
			AppManager.ChangeScene(TargetScene.ToString());
		}
	}
}
