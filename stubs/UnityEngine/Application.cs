// Stand-in for Unity's Application, Screen, Time and Debug: an Android player whose settings come from StandIn.Player.
using System;
using StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static RuntimePlatform platform {
			get { return RuntimePlatform.Android; }
		}

		public static NetworkReachability internetReachability {
			get { return Player.Reachability; }
		}

		internal static string persistentDataPath {
			get { return Player.PersistentDataPath; }
		}

		public static string loadedLevelName {
			get { return Player.LoadedSceneName; }
		}

		public static void LoadLevel(string name)
		{
			SceneManagement.SceneManager.LoadScene(name);
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Screen
	{
		public static int width {
			get { return Player.ScreenWidth; }
		}

		public static int height {
			get { return Player.ScreenHeight; }
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Player.ScreenWidth = width;
			Player.ScreenHeight = height;
		}
	}

	public static class Time
	{
		public static float deltaTime {
			get { return 1f / 60f; }
		}

		public static float time {
			get { return Player.FrameCount / 60f; }
		}

		public static float realtimeSinceStartup {
			get { return time; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Player.Write(message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Player.Write("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Player.Write("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Player.Write("Exception: " + exception);
		}
	}
}
