// Stand-in for Prime31 Etcetera's EtceteraAndroidManager: the photo and album chooser events that the plug-in raises.
using System;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
#pragma warning disable 0067 // the succeeded events need a chooser that picks something; there is none here
		public static event Action<string> albumChooserSucceededEvent;
		public static event Action<string> photoChooserSucceededEvent;
#pragma warning restore 0067
		public static event Action albumChooserCancelledEvent;
		public static event Action photoChooserCancelledEvent;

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
