using StandIn;

public static partial class Layout
{
	// The hand-made test scenes that SceneHideTest shows: blank roots, opened and closed by AppManager like any menu scene.
	public static void HideTestScenes()
	{
		Player.RegisterScene("SceneHideTest", typeof(BlankTestScene));
		Player.RegisterScene("SceneStackTest", typeof(BlankTestScene));
	}

	public class BlankTestScene : AbstractSceneBase
	{
		public override void OpenScene()
		{
		}

		public override void CloseScene()
		{
		}
	}
}
