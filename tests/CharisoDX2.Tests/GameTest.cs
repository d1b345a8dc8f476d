using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CharisoDX2.Tests
{
	// Every test starts a fresh player with its own persistent data folder.
	public abstract class GameTest : IDisposable
	{
		protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "charisodx2-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Player.Reset();
			Player.Echo = false;
			Player.PersistentDataPath = DataPath;
		}

		// A restart: the game quits (saving what it saves on quit) and a fresh player starts on the same data.
		protected void Restart()
		{
			Player.Quit();
			Player.Reset();
		}

		protected static bool Logged(string line)
		{
			return Player.Log.Contains(line);
		}

		public void Dispose()
		{
			Player.Reset();
			if (Directory.Exists(DataPath)) {
				Directory.Delete(DataPath, true);
			}
		}
	}
}
