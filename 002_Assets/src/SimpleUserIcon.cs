/*
 * Shows a user's icon on this object's SimpleSprite. Initialize stores the ID and starts a
 * coroutine that requests the icon only if it is not yet available. The coroutine polls each frame
 * until checkIcon succeeds, then puts the texture on the renderer's material. Awake must have run
 * first so MainSprite is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユーザのアイコンファイルをダウンロードして表示するコンポーネント
/// </summary>
public class SimpleUserIcon : MonoBehaviour
{
    private SimpleSprite MainSprite { get; set; }
	private string       TalbetoID { get; set; }
	private bool         IsReady { get; set; }
	private bool         IsInitialized { get; set; }

    void Awake()
    {
        MainSprite    = gameObject.GetComponent<SimpleSprite>();
		TalbetoID     = string.Empty;
		IsReady       = false;
		IsInitialized = false;
    }
	
	/// <summary>
	/// TalbeTo用の初期化
	/// </summary>
	/// <param name="talbetoId">talbetoId</param>
	public void Initialize(string talbetoId) {
		TalbetoID = talbetoId;

		StartCoroutine(IconFetchWork());
	}

	/// <summary>
	/// アイコンの取得を待つ
	/// </summary>
	/// <returns></returns>
	private System.Collections.IEnumerator IconFetchWork() {
		// Waits one frame before the first availability check.
		yield return 0;
		Texture2D tex = null;

		// まだキャッシュが無いならファイル取得
		if (!TalbetoController.checkIcon(TalbetoID)) {
			TalbetoController.asyncFetchIcon(TalbetoID);
		}

		// キャッシュチェック
		while (!TalbetoController.checkIcon(TalbetoID)) {
			yield return null;
		}

		tex = TalbetoController.getIconTexture(TalbetoID);

		// テクスチャに貼る
		if (tex != null) {
			MainSprite.GetComponent<Renderer>().material.mainTexture = tex;
		}
		
		yield break;
	}
}
