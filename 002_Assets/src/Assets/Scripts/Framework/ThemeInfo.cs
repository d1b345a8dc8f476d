using System;

/// <summary>
/// テーマ情報.
/// ※ データベースのテーマ1件分。
/// </summary>
[Serializable]
public class ThemeInfo
{
	/// <summary>テーマ番号</summary>
	public int Id;

	/// <summary>テーマ名 (アセットバンドル {0}_Android とその中のアセット名に使われる)</summary>
	public string Name;

	/// <summary>アセットバンドルのバージョン</summary>
	public int Version;

	/// <summary>ゲーム中の BGM</summary>
	public BgmDataIndex BgmName;

	/// <summary>前景のサイズ (画像の幅, 画像の高さ, 表示の幅, 表示の高さ)</summary>
	public int[] ForegroundItemSize;

	/// <summary>前景を地面に固定して横にだけ流すか</summary>
	public bool IsFixForeground;

	/// <summary>背景の高さを固定するか</summary>
	public bool IsFixBackground;
}
