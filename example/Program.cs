// The host's part (design.md section 5): sets the engine stand-in up, boots the game to the title screen, then reads
// commands from standard input, one a line: wait N, tap [N] PATH, input PATH TEXT, touch, key NAME, gui LABEL,
// type TEXT, open NAME, pick FILE, screen, quit.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Player.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		Player.ServerRoot = Path.Combine(AppContext.BaseDirectory, "server");
		Player.ScreenWidth = 960;
		Player.ScreenHeight = 640;
		Boot.Start(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "PersistentData"));

		int frames = 0;
		while (!Boot.TitleIsUp() && frames < 3600) {
			Player.Step();
			frames++;
		}
		Console.WriteLine(Boot.TitleIsUp() ? "== the title screen is up after " + frames + " frames ==" : "== no title screen after " + frames + " frames ==");

		string line;
		while ((line = Console.ReadLine()) != null && Command(line.Trim())) {
		}
		Player.Quit();
		return 0;
	}

	static bool Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "":
			break;
		case "wait":
			int frames;
			if (!int.TryParse(arg, out frames)) {
				goto default;
			}
			Player.Step(frames);
			break;
		case "tap":
			string[] nth = arg.Split(new[] { ' ' }, 2);
			int n;
			if (nth.Length == 2 && int.TryParse(nth[0], out n)) {
				Player.Tap(nth[1], n);
			} else {
				Player.Tap(arg);
			}
			Player.Step();
			break;
		case "input":
			string[] input = arg.Split(new[] { ' ' }, 2);
			Player.Input(input[0], input.Length > 1 ? input[1] : "");
			Player.Step();
			break;
		case "touch":
			Player.Touch(TouchPhase.Began, Screen.width / 2, Screen.height / 2);
			Player.Step();
			Player.Touch(TouchPhase.Ended, Screen.width / 2, Screen.height / 2);
			Player.Step();
			break;
		case "key":
			KeyCode key;
			if (!Enum.TryParse(arg, out key)) {
				goto default;
			}
			Player.Key(key);
			Player.Step(2);
			break;
		case "gui":
			Player.Click(arg);
			Player.Step();
			break;
		case "type":
			Player.TypeText(arg);
			Player.Step();
			break;
		case "pick":
			Prime31.EtceteraAndroid.Pick(arg);
			break;
		case "open":
			Type screen = typeof(AppManager).Assembly.GetType(arg);
			if (screen == null) {
				goto default;
			}
			new GameObject("DebugScreen").AddComponent(screen);
			Player.Step();
			break;
		case "screen":
			PrintScreen();
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("unknown command: " + line);
			break;
		}
		return true;
	}

	// The current scene, its active labels, the active objects that take a tap (with N where several share a path),
	// the pictures' sizes, the inputs, and the OnGUI controls of the last frame.
	static void PrintScreen()
	{
		Console.WriteLine("scene: " + AppManager.CurrentSceneName);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>()) {
			if (label.text != "") {
				Console.WriteLine("  label " + PathOf(label.gameObject) + ": " + label.text.Replace("\n", " "));
			}
		}
		Transform[] all = UnityEngine.Object.FindObjectsOfType<Transform>();
		string[] paths = all.Select(t => PathOf(t.gameObject)).ToArray();
		for (int i = 0; i < all.Length; i++) {
			if (TakesTap(all[i].gameObject)) {
				Console.WriteLine("  tap " + (paths.Count(p => p == paths[i]) > 1 ? Nth(all[i].gameObject) + " " : "") + paths[i]);
			}
		}
		foreach (UITexture texture in UnityEngine.Object.FindObjectsOfType<UITexture>()) {
			if (texture.mainTexture != null) {
				Console.WriteLine("  texture " + PathOf(texture.gameObject) + ": " + texture.mainTexture.width + "x" + texture.mainTexture.height);
			}
		}
		foreach (UIInput input in UnityEngine.Object.FindObjectsOfType<UIInput>()) {
			Console.WriteLine("  input " + PathOf(input.gameObject) + ": " + input.value);
		}
		foreach (string control in Player.GuiControls) {
			Console.WriteLine("  gui " + control);
		}
	}

	// A collider with a script that NGUI's tap reaches (OnClick or OnPress), and no disabled button.
	static bool TakesTap(GameObject go)
	{
		UIButton button = go.GetComponent<UIButton>();
		return go.GetComponent<BoxCollider>() != null && (button == null || button.isEnabled) && go.GetComponentsInChildren<MonoBehaviour>().Any(mb => mb.gameObject == go
			&& (mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null
			|| mb.GetType().GetMethod("OnPress", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null));
	}

	// Which of the active objects at its path the object is (from 1), as `tap N PATH` counts them.
	public static int Nth(GameObject go)
	{
		string path = PathOf(go);
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => PathOf(t.gameObject) == path).ToList().FindIndex(t => t.gameObject == go) + 1;
	}

	public static string PathOf(GameObject go)
	{
		Transform parent = go.transform.parent;
		return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
	}
}
