/// <summary>
/// シーン名 (シーンのルートオブジェクト名と同じ)
/// </summary>
public enum SceneName
{
	SceneSplash,
	SceneInitialSetup,
	TitleScene,
	SceneMainMenu,
	SceneStageSelect,
	SceneCourseSelect,
	SceneSpecialStage,
	SceneShop,
	SceneFriendBattle,
	SceneCredit,
	SceneTalbetoConfig,
	MainGame,
}
