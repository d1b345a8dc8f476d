using UnityEngine;

/// <summary>
/// クレジットのシーンコンポーネント
/// </summary>
public class SceneCredit : AbstractSceneBase
{
	public static bool IsEndingMode { get; set; }
	
	void Start ()
	{
		if (IsEndingMode)
		{
			AudioManager.BgmOut(BgmDataIndex.ENDING, 0);
		}
		
		TransactionManager.Hide();
	}
	
	/// <summary>
	/// Open Scene
	/// </summary>
	public override void OpenScene()
	{
		TransactionManager.Hide();
	}
	
	/// <summary>
	/// Close Scene
	/// </summary>
	public override void CloseScene()
	{
	}
	
	/// <summary>
	/// クレジットのスクロール完了時完了シーンからのコールバック
	/// </summary>
	public void OnScrollFinished()
	{
		// Cleared so that the next credits opening does not play the ending music; the stock
		// button and the back button are re-enabled.
		IsEndingMode = false;
		ChariStockButton.SetButtonEnable(true);
		AppManager.ShowBackButton();
	}
}
