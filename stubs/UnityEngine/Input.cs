// Stand-in for Unity's Input: the touches and keys that the host (StandIn.Player) gives for the current frame.
using StandIn;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		Escape = 27,
		C = 99,
		H = 104,
		S = 115,
	}

	public static class Input
	{
		public static Touch[] touches {
			get { return Player.s_Touches.ToArray(); }
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Player.s_KeysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return Player.s_KeysUp.Contains(key);
		}
	}
}
