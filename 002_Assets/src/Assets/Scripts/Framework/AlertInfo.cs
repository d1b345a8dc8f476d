using System;

/// <summary>
/// 起動時のお知らせ.
/// ※ データベースから取得。タイトル画面で一度だけ表示される。
/// </summary>
[Serializable]
public class AlertInfo
{
	/// <summary>お知らせ ID (表示済みの ID は PlayerPrefs の AlertInfoIdKey に保存される)</summary>
	public int Id;

	/// <summary>メッセージ (改行は \n)</summary>
	public string Title;
}
