// The start of the game as the Android player starts it: settings, the scenes of the build, the boot scene.
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

public static class Boot
{
	// Starts the game on this persistent data folder; the frames are stepped by the caller.
	public static void Start(string persistentDataPath)
	{
		Player.PersistentDataPath = persistentDataPath;
		foreach (SceneName scene in Enum.GetValues(typeof(SceneName))) {
			Type root = scene == SceneName.TitleScene ? typeof(Title) : typeof(AppManager).Assembly.GetType(scene.ToString());
			Player.RegisterScene(scene.ToString(), root, Layouts[scene]);
		}
		Layout.HideTestScenes();
		Layout.StartPrefabs();
		Layout.MenuPrefabs();
		Layout.FriendPrefabs();
		Layout.MainGamePrefabs();
		Player.LoadScene(SceneName.SceneSplash.ToString());
	}

	// The title scene is shown and its start (theme, login, banner, dialogs) is over.
	public static bool TitleIsUp()
	{
		return AppManager.Instance != null && AppManager.CurrentSceneName == SceneName.TitleScene.ToString()
			&& !AppManager.IsSceneChanging && !TransactionManager.IsShow;
	}

	// Each scene's layout, as its scene file holds it.
	static readonly Dictionary<SceneName, Action<GameObject>> Layouts = new Dictionary<SceneName, Action<GameObject>> {
		{ SceneName.SceneSplash, Layout.BootScene },
		{ SceneName.SceneInitialSetup, Layout.InitialSetupScene },
		{ SceneName.TitleScene, Layout.TitleScene },
		{ SceneName.SceneMainMenu, Layout.MainMenu },
		{ SceneName.SceneStageSelect, Layout.StageSelect },
		{ SceneName.SceneCourseSelect, Layout.CourseSelect },
		{ SceneName.SceneSpecialStage, Layout.SpecialStage },
		{ SceneName.SceneShop, Layout.Shop },
		{ SceneName.SceneFriendBattle, Layout.FriendBattleScene },
		{ SceneName.SceneCredit, Layout.Credit },
		{ SceneName.SceneTalbetoConfig, Layout.TalbetoConfigScene },
		{ SceneName.MainGame, Layout.MainGameScene },
	};
}
