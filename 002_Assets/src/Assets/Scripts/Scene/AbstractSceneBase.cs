using UnityEngine;

/// <summary>
/// 各シーンのルートに付くシーンコンポーネントの基底クラス
/// </summary>
public abstract class AbstractSceneBase : MonoBehaviour
{
	/// <summary>
	/// シーンを開始する処理.
	/// </summary>
	public abstract void OpenScene();

	/// <summary>
	/// シーンを終了するときの処理.
	/// </summary>
	public abstract void CloseScene();
}
