// The start of the game as the Android player starts it: settings, the scenes of the build, the boot scene.
using System;
using StandIn;

public static class Boot
{
	// Starts the game on this persistent data folder; the frames are stepped by the caller.
	public static void Start(string persistentDataPath)
	{
		Player.PersistentDataPath = persistentDataPath;
		foreach (SceneName scene in Enum.GetValues(typeof(SceneName))) {
			Type root = scene == SceneName.TitleScene ? typeof(Title) : typeof(AppManager).Assembly.GetType(scene.ToString());
			Player.RegisterScene(scene.ToString(), root, Builder(scene));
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

	static Action<UnityEngine.GameObject> Builder(SceneName scene)
	{
		switch (scene) {
		case SceneName.SceneSplash:
			return Layout.BootScene;
		case SceneName.SceneInitialSetup:
			return Layout.InitialSetupScene;
		case SceneName.TitleScene:
			return Layout.TitleScene;
		case SceneName.SceneMainMenu:
			return Layout.MainMenu;
		case SceneName.SceneStageSelect:
			return Layout.StageSelect;
		case SceneName.SceneCourseSelect:
			return Layout.CourseSelect;
		case SceneName.SceneSpecialStage:
			return Layout.SpecialStage;
		case SceneName.SceneShop:
			return Layout.Shop;
		case SceneName.SceneFriendBattle:
			return Layout.FriendBattleScene;
		case SceneName.SceneCredit:
			return Layout.Credit;
		case SceneName.SceneTalbetoConfig:
			return Layout.TalbetoConfigScene;
		default:
			return Layout.MainGameScene;
		}
	}
}
