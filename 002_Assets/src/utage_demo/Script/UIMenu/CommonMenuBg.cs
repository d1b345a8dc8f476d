using UnityEngine;

/// <summary>
/// 共通メニュー背景（ヘッダー・フッター）
/// </summary>
public class CommonMenuBg : SingletonMonoBehaviour<CommonMenuBg> {

	/// <summary>
	/// 共通メニュー背景を描画するUIカメラ
	/// </summary>
	[SerializeField]
	private Camera _uiCamera;

	void Awake() {
		CheckInstance();
	}

	/// <summary>
	/// UIカメラの表示サイズを、メニューカメラに合わせる
	/// </summary>
	public static void SyncUICamera() {
		Camera menuCamera = FindObjectsOfType<MenuCameraManager>()[0].GetComponent<Camera>();
		Instance._uiCamera.orthographicSize = menuCamera.orthographicSize;
	}
}
