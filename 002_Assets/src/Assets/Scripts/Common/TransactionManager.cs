/*
 * Singleton overlay shown during screen changes. Show activates the object and sets IsShow. Update
 * then counts the time since Show and, once LongWaitThreshold (0.1 s) has passed, turns on the
 * LongWaitContents child. Hide deactivates everything and resets the timer. The static properties
 * all forward to Instance, so the singleton must exist before they are used. Awake fills the
 * sprite and child references, and Start hides the overlay on the first frame.
 */
using UnityEngine;
using System;

/// <summary>
/// 画面遷移を管理するクラス.
/// </summary>
public class TransactionManager : SingletonMonoBehaviour< TransactionManager >
{
    const float LongWaitThreshold = 0.1f;

    Texture2D _maskImage;
	GameObject _longWaitContents;
    float _elapsedTime;

	UITexture _maskSprite ;

	/// <summary>フェード表示中か</summary>
	bool _isShow ;

    /// <summary>
    /// マスク中表示を補足
    /// </summary>
    static GameObject LongWaitContents
    {
        get { return Instance._longWaitContents; }
        set { Instance._longWaitContents = value; }
    }
	/// <summary>
	/// マスク時間を計算する変数
	/// </summary>
    static float ElapsedTime
    {
        get { return Instance._elapsedTime; }
        set { Instance._elapsedTime = value; }
    }
	/// <summary>
	/// マスク中のスプライト　
	/// </summary>
    static UITexture MaskSprite
    {
        get { return Instance._maskSprite; }
        set { Instance._maskSprite = value; }
    }
	/// <summary>
	/// フェード表示中かを取得または設定する変数
	/// </summary>
	public static bool IsShow
	{
        get { return Instance._isShow; }
        set { Instance._isShow = value; }
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
        // SingletonMonoBehaviourパターン
       if (base.CheckInstance())
        {
            MaskSprite = base.GetComponent<UITexture>();
            LongWaitContents = Helper.FindChild(gameObject, "LongWaitContents", true);
        }
    }

    /// <summary>
    /// 非アクティブにする.
    /// </summary>
    void Start()
    {
        Hide();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        if (IsShow)
        {
            // 設定した時間によってマスク中の表示を切り替える
            ElapsedTime += Time.deltaTime;
            // Example: at 60 fps deltaTime is about 0.0167, so the long-wait contents appear on
            // the sixth frame after Show, about 0.1 s.
            if (ElapsedTime >= LongWaitThreshold)
            {
                LongWaitContents.SetActive(true);
            }
        }
    }

	/// <summary>
	/// Show the specified withHelp.
	/// </summary>
	public static void Show(bool withHelp = true)
	{
        withHelp = false;
		if (withHelp){
            if (Instance._maskImage != null)
            {
                Resources.UnloadAsset(Instance._maskImage);
                Instance._maskImage = null;
            }
            string filePath = "HelpImage/" + HelpScreen.HELP_IMAGE_FILE_NAME [UnityEngine.Random.Range(0, 14)];
            Instance._maskImage = Helper.TextureFromByte(filePath);
			Instance._maskSprite.mainTexture = Instance._maskImage;
		}
		Instance._maskSprite.enabled = withHelp;

		// Update only runs while the object is active, so activating it here is what lets the
		// long-wait timer advance.
		Instance.gameObject.SetActive( true );
		IsShow = true;
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public static void Hide()
	{
		Instance.gameObject.SetActive( false );
        // マスク中の表示を非表示に
        LongWaitContents.SetActive(false);
		IsShow = false;
        // Resetting to zero makes the next Show wait the full threshold again before the long-wait
        // contents appear.
        ElapsedTime = 0;
	}
}
