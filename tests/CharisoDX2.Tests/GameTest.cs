using System;
using System.IO;
using System.Reflection;
using StandIn;
using StandIn.Talbeto;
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
