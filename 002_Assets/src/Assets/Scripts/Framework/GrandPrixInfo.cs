using System;

/// <summary>
/// 開催中のグランプリ情報.
/// ※ データベースから取得。
/// </summary>
[Serializable]
public class GrandPrixInfo
{
	/// <summary>テーマ番号 (0 なら毎回ランダム)</summary>
	public int Theme;

	/// <summary>コーステーブル番号 (1～7:ノーマル, 8～14:ハード)</summary>
	public int Table;
}
