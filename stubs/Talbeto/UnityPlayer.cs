// Stand-in for the Java class com.unity3d.player.UnityPlayer (only its currentActivity, which TalbetoController hands to the Talbeto SDK).
namespace StandIn.Talbeto {

	[StandIn.JavaClass("com.unity3d.player.UnityPlayer")]
	public static class UnityPlayer {

		public static readonly Activity currentActivity = new Activity();
	}

	// android.app.Activity: the game's activity, passed around and never looked into
	public class Activity {

		internal Activity() {
		}
	}
}
