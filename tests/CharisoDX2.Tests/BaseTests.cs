using System.Collections;
using System.Collections.Generic;
using Xunit;

namespace CharisoDX2.Tests
{
	public class BaseTests : GameTest
	{
		[Fact]
		public void SoundEffectPlaysUntilSwitchedOffAndTheSwitchSurvivesARestart()
		{
			AudioManager.SeOut(SeDataIndex.SE_COIN);
			Assert.True(Logged("play SE_COIN"));

			AudioManager.SetSeEnabled(false);
			Restart();
			AudioManager.SeOut(SeDataIndex.SE_COIN);

			Assert.False(Logged("play SE_COIN"));
		}

		[Fact]
		public void WorkerManagerStepsEachWorkerOncePerUpdateAndDropsFinishedOnes()
		{
			List<string> steps = new List<string>();
			WorkerManager manager = new WorkerManager();
			manager.AddWorker(Count("a", 1, steps));
			manager.AddWorker(Count("b", 3, steps));

			manager.Update();
			manager.Update();
			Assert.Equal(new[] { "b0", "a0", "b1" }, steps);
			Assert.False(manager.isEmpty);

			manager.Update();
			manager.Update();
			Assert.True(manager.isEmpty);
		}

		static IEnumerator Count(string name, int times, List<string> steps)
		{
			for (int i = 0; i < times; i++) {
				steps.Add(name + i);
				yield return null;
			}
		}
	}
}
