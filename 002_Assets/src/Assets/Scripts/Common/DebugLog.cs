using UnityEngine;

/// <summary>
/// デバッグ用ログ。リリースビルド(DEBUG未定義)では呼び出しごと消える
/// </summary>
public static class DebugLog
{
	[System.Diagnostics.Conditional("DEBUG")]
	public static void D(string message)
	{
		Debug.Log(message);
	}
}
