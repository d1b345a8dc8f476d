using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using StandIn.Talbeto;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CharisoDX2.Tests
{
	// Every test starts a fresh player, with its own persistent data folder and fresh outside services.
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "charisodx2-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Player.Reset();
			Player.Echo = false;
			Player.ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
			Player.ServerRoot = Path.Combine(AppContext.BaseDirectory, "server");
			Player.PersistentDataPath = DataPath;
			Player.Reachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
			TalbetoForCharisoDX2.Reset();
			StandardPurchasingModule.Reset();
			ForgetDeadHandlers();
			TalbetoController.resetDuplicationMethodProtection();
		}

		// A new process starts with no handlers in the game's static events: those of destroyed objects go.
		static void ForgetDeadHandlers()
		{
			foreach (Type type in typeof(AppManager).Assembly.GetTypes()) {
				if (type.ContainsGenericParameters) {
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					Delegate handlers = field.GetValue(null) as Delegate;
					if (handlers == null) {
						continue;
					}
					foreach (Delegate handler in handlers.GetInvocationList()) {
						if (handler.Target is UnityEngine.Object && (UnityEngine.Object)handler.Target == null) {
							handlers = Delegate.Remove(handlers, handler);
						}
					}
					field.SetValue(null, handlers);
				}
			}
		}

		// The game starts the way the example starts it.
		protected void Start()
		{
			Boot.Start(DataPath);
		}

		protected void StartToTitle()
		{
			Start();
			StepUntil(Boot.TitleIsUp);
		}

		protected void ToMainMenu()
		{
			StartToTitle();
			BackToMainMenu();
		}

		// To the main menu, as the player goes: the dialogs closed, the title's button, the header's back button.
		protected static void BackToMainMenu()
		{
			while (!Showing(SceneName.SceneMainMenu)) {
				if (Dialog() != null) {
					TapDialog("ButtonPositive");
				} else {
					Tap(Showing(SceneName.TitleScene) ? "TitleScene/TitleObject/NextButton" : "AppManager/BgWithHeaderFooter/BackButton");
				}
				StepUntil(() => !AppManager.IsSceneChanging && !TransactionManager.IsShow);
			}
		}

		// The main menu's panel of this action (e.g. "GalaxyTour", "Stage/101"), as the player taps the picture of that mode.
		protected static void TapMainMenu(string action, int frames = 1)
		{
			Tap(UnityEngine.Object.FindObjectsOfType<MainMenuPanel>().First(panel => panel.Info.url.EndsWith("://" + action)).gameObject, frames);
		}

		// From the main menu, the tour (or the special stages), the stage and the course that start the ride.
		protected static void PlayCourse(int stage, int course)
		{
			BackToMainMenu();
			TapMainMenu(stage > 100 ? "Special" : "GalaxyTour");
			StepUntil(() => Showing(stage > 100 ? SceneName.SceneSpecialStage : SceneName.SceneStageSelect) && GameObject.Find("StageOpenFx(Clone)") == null);
			Tap(GameObject.Find("item_" + stage + "/StageSelectPanel(Clone)"));
			StepUntil(() => Showing(SceneName.SceneCourseSelect));
			Tap(GameObject.Find("item" + course + "/CourseButtonPane"));
			StepUntil(() => GameObject.Find(SceneName.MainGame.ToString()) != null);
		}

		// The main menu's Grand Prix (the player has a name), then the friend battle's play button.
		protected static void PlayGrandPrix()
		{
			ToFriendBattle();
			Tap("SceneFriendBattle/PlayButton");
			StepUntil(() => GameObject.Find(SceneName.MainGame.ToString()) != null);
		}

		protected static void ToFriendBattle()
		{
			BackToMainMenu();
			TapMainMenu("GrandPrix");
			StepUntil(() => Showing(SceneName.SceneFriendBattle) && !FriendRankingManager.IsFetchingFriendRankingData);
			Player.Step(3);
		}

		protected static bool Showing(SceneName scene)
		{
			return AppManager.CurrentSceneName == scene.ToString() && !AppManager.IsSceneChanging && !TransactionManager.IsShow;
		}

		protected static void Tap(string path, int frames = 1)
		{
			Player.Tap(path);
			Player.Step(frames);
		}

		// The example's `tap N PATH` on this object.
		protected static void Tap(GameObject go, int frames = 1)
		{
			Player.Tap(Program.PathOf(go), Program.Nth(go));
			Player.Step(frames);
		}

		// The dialog in front, or null.
		protected static CommonDialog Dialog()
		{
			return UnityEngine.Object.FindObjectsOfType<CommonDialog>().OrderBy(dialog => dialog.GetComponent<UIPanel>().depth).LastOrDefault();
		}

		protected static string DialogMessage()
		{
			CommonDialog dialog = Dialog();
			return dialog == null ? null : Helper.FindChildComponent<UILabel>(dialog.gameObject, "MessageLabel").text;
		}

		protected static void TapDialog(string button)
		{
			Tap(Helper.FindChild(Dialog().gameObject, button), 2);
		}

		// The game quits (saving what it saves on quit) and the player starts afresh on the same data.
		protected void Restart()
		{
			Player.Quit();
			Player.Reset();
		}

		protected static void StepUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !condition(); i++) {
				Player.Step();
			}
			Assert.True(condition(), "not reached in " + maxFrames + " frames");
		}

		protected static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string dir in Directory.GetDirectories(from)) {
				Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
			}
			foreach (string file in Directory.GetFiles(from)) {
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			}
		}

		protected static bool Logged(string line)
		{
			return Player.Log.Contains(line);
		}

		public void Dispose()
		{
			Restart();
			if (Directory.Exists(DataPath)) {
				Directory.Delete(DataPath, true);
			}
		}
	}
}
