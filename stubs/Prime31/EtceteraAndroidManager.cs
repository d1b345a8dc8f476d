// Stand-in for Prime31 Etcetera's EtceteraAndroidManager: the photo and album chooser events that the plug-in raises.
using System;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		public static event Action<string> albumChooserSucceededEvent;
		public static event Action<string> photoChooserSucceededEvent;
		public static event Action albumChooserCancelledEvent;
		public static event Action photoChooserCancelledEvent;

		internal static void albumChooserSucceeded(string path)
		{
			if (albumChooserSucceededEvent != null) {
				albumChooserSucceededEvent(path);
			}
		}

		internal static void photoChooserSucceeded(string path)
		{
			if (photoChooserSucceededEvent != null) {
				photoChooserSucceededEvent(path);
			}
		}

		internal static void albumChooserCancelled()
		{
			if (albumChooserCancelledEvent != null) {
				albumChooserCancelledEvent();
			}
		}

		internal static void photoChooserCancelled()
		{
			if (photoChooserCancelledEvent != null) {
				photoChooserCancelledEvent();
			}
		}
	}
}
