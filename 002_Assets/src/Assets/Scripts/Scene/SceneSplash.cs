/*
 * Plays the opening jingle, then switches to the initial setup scene once more than two seconds of
 * frame time have accumulated.
 */
using UnityEngine;

/// <summary>
/// Splash シーン.
/// </summary>
public class SceneSplash : AbstractSceneBase
{
	float Timer { get; set; }

	void Start()
	{
		Timer = 0;
		ChariGoogleAnalytics.SendScreen("/Splash");
		Debug.Log("Splash Start");
		
		try {
			// A UnityException from playing the jingle is only logged, so the splash still goes on
			// to the next scene.
			AudioManager.SeOut(SeDataIndex.SE_NEW_OPENING_JINGLE);
		} catch (UnityException e) {
			Debug.Log("AudioManager.cs is Lost??/" + e.ToString());
		}
	}
	
	/// <summary>
	/// シーンを開始する処理.
	/// </summary>
	public override void OpenScene()
	{
	}

	/// <summary>
	/// シーンを終了するときの処理.
	/// </summary>
	public override void CloseScene()
	{
	}

	/// <summary>
	/// Update.
	/// </summary>
	private void Update()
	{
		// Once Timer passes 2.0 it stops growing, so ShowScene is called on each later Update.
		if (Timer > 2.0) {
			AppManager.ShowScene(SceneName.SceneInitialSetup.ToString());
		}
		else {
			Timer += Time.deltaTime;
		}
	}
}
