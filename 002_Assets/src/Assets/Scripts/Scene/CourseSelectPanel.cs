using UnityEngine;

/// <summary>
/// コース選択画面の、コース１つ分の選択パーツ
/// </summary>
public class CourseSelectPanel : MonoBehaviour
{
	/// <summary>
	/// 選択パーツの番号 (0から。コース番号-1)
	/// </summary>
	public int ItemId { get; set; }

	private GameObject UnlockedRoot { get; set; }
	private GameObject LockedRoot { get; set; }
	private GameObject CrownSprite { get; set; }
	private UILabel CourseLabel { get; set; }
	private UILabel CoinLabel { get; set; }
	private UITexture LockedIcon { get; set; }

	/// <summary>
	/// 遊べるコースか (最初のコースか、前のコースをクリア済み)
	/// </summary>
	private bool IsUnlocked { get; set; }

	private Texture2D lockedTexture;

	/// <summary>
	/// Awake
	/// </summary>
	void Awake()
	{
		UnlockedRoot = Helper.FindChild(gameObject, "UnlockedElements", true);
		LockedRoot = Helper.FindChild(gameObject, "LockedElements", true);
		CrownSprite = Helper.FindChild(gameObject, "CrownSprite", true);
		CourseLabel = Helper.FindChildComponent<UILabel>(gameObject, "CourseLabel", true);
		CoinLabel = Helper.FindChildComponent<UILabel>(gameObject, "CoinLabel", true);
		LockedIcon = Helper.FindChildComponent<UITexture>(gameObject, "LockedSprite", true);
	}

	/// <summary>
	/// 現在のステージ(MainGame.stageNo)での、このコースの状態を表示する
	/// </summary>
	/// <param name="lockedSpriteSource">ロック中の画像 (UIパックのPNG。無ければnull)</param>
	public void Init(TextAsset lockedSpriteSource)
	{
		int stageNo = MainGame.stageNo;
		int courseNo = ItemId + 1;

		IsUnlocked = courseNo == 1 || DataManager.SaveData.IsClear(stageNo, courseNo - 1);

		CourseLabel.text = courseNo.ToString();
		CoinLabel.text = DataManager.SaveData.GetCourseCoinCount(stageNo, courseNo).ToString();
		CrownSprite.SetActive(DataManager.SaveData.IsGetCrown(stageNo, courseNo));

		if (lockedSpriteSource != null)
		{
			if (this.lockedTexture != null)
			{
				Destroy(this.lockedTexture);
			}
			this.lockedTexture = Helper.TextureFromByte(lockedSpriteSource, TextureFormat.ARGB32, false);
			LockedIcon.mainTexture = this.lockedTexture;
			NGUIHelper.CorrectDimensions(LockedIcon);
		}

		UnlockedRoot.SetActive(IsUnlocked);
		LockedRoot.SetActive(!IsUnlocked);
	}

	/// <summary>
	/// クリック時：コースを決めてゲームを開始する
	/// </summary>
	void OnClick()
	{
		if (AppManager.IsShowingDialog())
		{
			return;
		}

		if (!IsUnlocked)
		{
			AudioManager.SeOut(SeDataIndex.SE_ERROR);
			return;
		}

		MainGame.courseNo = ItemId + 1;
		MainGame.thisTheme = DataManager.GetStageInfo(MainGame.stageNo).Themes[ItemId];
		AppManager.StartGameScene();
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	void OnDestroy()
	{
		if (this.lockedTexture != null)
		{
			Destroy(this.lockedTexture);
			this.lockedTexture = null;
		}
	}
}
