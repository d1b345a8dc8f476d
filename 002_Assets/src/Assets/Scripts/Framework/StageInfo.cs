using System;
using System.Collections.Generic;

/// <summary>
/// ステージ情報.
/// ※ データベースのステージ1件分。
/// </summary>
[Serializable]
public class StageInfo
{
	/// <summary>ステージ番号 (ワールドツアー 1～, 特別ステージ 101～)</summary>
	public int Id;

	/// <summary>ステージの種類 (0:ワールドツアー, 1:ワールドツアーのエクストラ, 2:特別ステージ)</summary>
	public int Type;

	/// <summary>コース数</summary>
	public int StageMax;

	/// <summary>UIパックの ID</summary>
	public int UIID;

	/// <summary>UIパック内のサムネイル画像名 (MainMenuItemStage{0}, MainMenuItemStage{0}Locked)</summary>
	public string ThumbName;

	/// <summary>UIパック内のタイトル画像名 (MainMenuItemStage{0}Title, Title{0})</summary>
	public string TitleName;

	/// <summary>ステージ名 (コースデータのアセット名 {ステージ番号}_{コース番号}_{0})</summary>
	public string Name;

	/// <summary>コースデータパックの ID</summary>
	public int PackID;

	/// <summary>アンロックに必要なコイン数 (0 なら前のステージのクリアだけで開く)</summary>
	public int UnlockMedals;

	/// <summary>難易度(★の数)の最小</summary>
	public int MinDifficulty;

	/// <summary>難易度(★の数)の最大</summary>
	public int MaxDifficulty;

	/// <summary>コース毎に2つずつのヘルプ画像番号 (HelpScreen.HELP_IMAGE_FILE_NAME の添字)</summary>
	public List<int> HelpIDs;

	/// <summary>コース毎のテーマ番号</summary>
	public List<int> Themes;

	/// <summary>
	/// 複製.
	/// </summary>
	/// <returns>複製したステージ情報</returns>
	public StageInfo Clone()
	{
		return (StageInfo)MemberwiseClone();
	}
}
