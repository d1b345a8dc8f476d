using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace CharisoDX2.Tests
{
	public class BootTests : GameTest
	{
		static UILabel Label(string path)
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<UILabel>();
		}

		static string DialogText(string child)
		{
			CommonDialog dialog = Dialog();
			return dialog == null ? null : Helper.FindChildComponent<UILabel>(dialog.gameObject, child).text;
		}

		// The progress label of the initial setup, frame by frame, until the title is up.
		static List<string> ProgressUntilTitle()
		{
			List<string> progress = new List<string>();
			StepUntil(() => {
				UILabel label = Label("SceneInitialSetup/UIPanel/ProgressLabel");
				if (label != null && label.text != "" && (progress.Count == 0 || progress[progress.Count - 1] != label.text)) {
					progress.Add(label.text);
				}
				return Boot.TitleIsUp();
			});
			return progress;
		}

		[Fact]
		public void BootPlaysTheSplashJingleAndShowsTheInitialSetupAfterTwoSeconds()
		{
			Start();
			Player.Step();

			Assert.Equal(60, Application.targetFrameRate);
			Assert.True(Logged("play SE_NEW_OPENING_JINGLE"));
			Assert.True(Logged("GA screen /Splash"));

			Player.Step(110);
			Assert.Equal("SceneSplash", AppManager.CurrentSceneName);
			Player.Step(15);
			Assert.Equal("SceneInitialSetup", AppManager.CurrentSceneName);
			Assert.NotNull(GameObject.Find("SceneInitialSetup"));
		}

		[Fact]
		public void InitialSetupFetchesEveryPackWithItsProgressThenTheBikeReachesTheGoalAndTheTitleLoads()
		{
			Start();
			List<string> progress = ProgressUntilTitle();

			int[] percents = progress.Select(p => int.Parse(p.TrimEnd('%'))).ToArray();
			Assert.Equal(100, percents[percents.Length - 1]);
			Assert.Equal(percents.OrderBy(p => p), percents);
			Assert.True(DataManager.IsReadyDatabase);
			foreach (UIPackInfo info in DataManager.UIPackInfoMap.Values) {
				Assert.True(AppendUILoader.IsCached(info.Name, info.Version));
			}
			foreach (KeyValuePair<int, CourseDataInfo> item in DataManager.CourseDataInfoMap) {
				Assert.True(AppendCourseDataLoader.IsCached(item.Key, item.Value.Version));
			}
			foreach (ThemeInfo info in DataManager.ThemeInfoMap.Values) {
				Assert.True(AppendThemeLoader.IsCached(info.Name, info.Version));
			}
			Assert.Equal("TitleScene", AppManager.CurrentSceneName);
		}

		[Fact]
		public void APackMissingFromTheServerShowsTheRetryDialogAndTheRetryCompletesTheSetup()
		{
			string server = Path.Combine(DataPath, "server");
			Copy(Player.ServerRoot, server);
			string pack = Path.Combine(server, "dx2", "v4", "theme", "android", "Leo_Android.unity3d");
			Directory.Move(pack, pack + ".gone");
			Player.ServerRoot = server;
			Start();

			StepUntil(() => DialogText("PositiveLabel") == "リトライ");
			Player.Step(10);
			Assert.Equal("SceneInitialSetup", AppManager.CurrentSceneName);

			Directory.Move(pack + ".gone", pack);
			Player.Tap("SceneInitialSetup/CommonDialog(Clone)/ButtonPositive");
			StepUntil(Boot.TitleIsUp);
			Assert.True(AppendThemeLoader.IsCached("Leo", 1));
		}

		[Fact]
		public void TitlePlaysItsMusicLogsInLoadsATourThemeAndShowsTheAlertOnce()
		{
			StartToTitle();
			Assert.True(Logged("play TITLE"));
			Assert.True(TalbetoController.isLoggedinMember());
			Assert.InRange(MainGame.thisTheme, 1, 13);
			Assert.True(Logged("_table" + DataManager.GetThemeInfo(MainGame.thisTheme).Name));

			Restart();
			StartToTitle();
			Assert.StartsWith("チャリ走DX2を遊んでいただき", DialogMessage());
			TapDialog("ButtonPositive");
			Tap("TitleScene/TitleObject/NextButton");
			StepUntil(() => Showing(SceneName.SceneMainMenu));
			Tap("AppManager/BgWithHeaderFooter/BackButton");
			StepUntil(Boot.TitleIsUp);
			Assert.Null(Dialog());

			Restart();
			StartToTitle();
			Assert.Null(Dialog());
		}

		[Fact]
		public void WhatTheGameSavedIsThereAtTheNextStartAndNothingIsFetchedAgain()
		{
			StartToTitle();
			Assert.False(DataManager.SaveData.IsFirstBoot);
			int lives = LifeManager.Life();

			Restart();
			Start();
			List<string> progress = ProgressUntilTitle();

			Assert.Empty(progress);
			Assert.Equal(lives, LifeManager.Life());
			Assert.False(DataManager.SaveData.IsFirstBoot);
		}

		[Fact]
		public void EscapeOnTheTitleShowsTheInterstitial()
		{
			StartToTitle();
			Player.Key(KeyCode.Escape);
			Player.Step(2);

			Assert.True(Logged("AdMob interstitial YOUR_AD_UNIT_ID_INTERSTITIAL show"));
		}
	}
}
