// The host's part (design.md section 5): sets the engine stand-in up, boots the game to the title screen, then reads
// commands from standard input, one a line: wait N, tap PATH, touch, key NAME, gui LABEL, type TEXT, screen, quit.
using System;
using System.IO;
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
			Player.Step(int.Parse(arg));
			break;
		case "tap":
			Player.Tap(arg);
			Player.Step();
			break;
		case "touch":
			Player.Touch(TouchPhase.Began, Screen.width / 2, Screen.height / 2);
			Player.Step();
			Player.Touch(TouchPhase.Ended, Screen.width / 2, Screen.height / 2);
			Player.Step();
			break;
		case "key":
			Player.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg));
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

	// The current scene, its active labels and buttons, and the OnGUI controls of the last frame.
	static void PrintScreen()
	{
		Console.WriteLine("scene: " + AppManager.CurrentSceneName);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>()) {
			if (label.text != "") {
				Console.WriteLine("  label " + PathOf(label.gameObject) + ": " + label.text.Replace("\n", " "));
			}
		}
		foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>()) {
			Console.WriteLine("  button " + PathOf(button.gameObject));
		}
		foreach (string control in Player.GuiControls) {
			Console.WriteLine("  gui " + control);
		}
	}

	static string PathOf(GameObject go)
	{
		Transform parent = go.transform.parent;
		return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
	}
}
