// Stand-in for Unity's immediate-mode GUI (the OnGUI debug screens): each control records its label for the host,
// a button or toggle answers the label the host clicked this frame, a text field answers the host's typed text.
using StandIn;

namespace UnityEngine
{
	public enum TextAnchor
	{
		MiddleLeft = 3,
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		static GUISkin s_Skin;

		public delegate void WindowFunction(int id);

		public static GUISkin skin {
			get {
				if ((object)s_Skin == null) {
					s_Skin = new GUISkin();
				}
				return s_Skin;
			}
			set { s_Skin = value; }
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Player.GuiControl("Window", text);
			func(id);
			return clientRect;
		}

		public static void Label(Rect position, string text)
		{
			Player.GuiControl("Label", text);
		}

		public static void Box(Rect position, string text)
		{
			Player.GuiControl("Box", text);
		}

		public static bool Button(Rect position, string text)
		{
			return Player.GuiControl("Button", text);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return Player.GuiControl("Toggle", text) ? !value : value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			return value;
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(string style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options)
		{
			Player.GuiControl("Label", text);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return Player.GuiControl("Button", text);
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return Player.GuiTextField(text);
		}
	}
}
