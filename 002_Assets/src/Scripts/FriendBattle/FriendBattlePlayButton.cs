using UnityEngine;

/// <summary>
/// 対戦モードボタン
/// </summary>
public class FriendBattlePlayButton : MonoBehaviour
{
	// クリック時にゲームを開始する
	void OnClick()
	{
		// Every click starts the game scene; nothing here blocks repeated clicks.
		AppManager.StartGameScene();
	}
}
