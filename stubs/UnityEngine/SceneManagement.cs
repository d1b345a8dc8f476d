// Stand-in for Unity's SceneManager: loads the scenes that the host registered, on the next frame.
using StandIn;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;

		public bool isDone {
			get { return m_Done; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive,
	}

	public static class SceneManager
	{
		internal static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			Player.QueueScene(sceneName, mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			return Player.QueueScene(sceneName, mode);
		}
	}
}
