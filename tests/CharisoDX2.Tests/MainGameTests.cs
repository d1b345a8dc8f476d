using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using StandIn.Talbeto;
using UnityEngine;
using Xunit;

namespace CharisoDX2.Tests
{
	public class MainGameTests : GameTest
	{
		static MainGame Game {
			get {
				GameObject root = GameObject.Find(SceneName.MainGame.ToString());
				return root == null ? null : root.GetComponent<MainGame>();
			}
		}

		static Camera MainCamera {
			get { return GameObject.Find("Main Camera").GetComponent<Camera>(); }
		}

		static bool Shown(string name)
		{
			return GameObject.Find(name) != null;
		}

		static string Label(string name)
		{
			return GameObject.Find(name).GetComponent<UILabel>().text;
		}

		static int Count(string line)
		{
			return Player.Log.Count(l => l == line);
		}

		// The courses before this one cleared and the stages up to it open (a special stage bought), as a player who played them has.
		static void Opened(int stage, int course)
		{
			SaveData save = DataManager.SaveData;
			int[] clear = stage > 100 ? save.SpecialClearFlag[stage - 101] : save.NormalClearFlag[stage - 1];
			for (int i = 0; i < course - 1; i++) {
				clear[i] = 1;
			}
			if (stage > 100) {
				save.SpecialUnlockFlag[stage - 101] = 1;
				save.StagePurchasedFlagMap[DataManager.GetShopItemInfoFromSpecialStageID(stage).ProductID] = true;
			} else {
				for (int i = 0; i < stage; i++) {
					save.NormalUnlockFlag[i] = 1;
				}
			}
			DataManager.Save();
		}

		static void StartRide(int stage, int course)
		{
			Opened(stage, course);
			PlayCourse(stage, course);
		}

		static void TapBack(SceneName menu)
		{
			Player.Tap("ResultBackButton");
			StepUntil(() => AppManager.CurrentSceneName == menu.ToString() && !AppManager.IsSceneChanging);
		}

		static void TapRetry()
		{
			Player.Tap("ResultRetryButton");
			StepUntil(() => Game != null && !Shown("ResultDialog"));
		}

		static void StepUntilResultOrInfo()
		{
			StepUntil(() => Shown("ResultDialog") || Shown("InfoDialog"));
		}

		// Reads each info line, taps it away, and lets the life button's animation give what it promised.
		static string[] ReadInfoLines()
		{
			var lines = new List<string>();
			while (Shown("InfoDialog")) {
				lines.Add(Label("InfoMessageLabel"));
				Player.Tap("InfoOkButton");
				Player.Step(2);
			}
			Player.Step(90);
			return lines.ToArray();
		}

		// Steps on to N frames after the ride's start signal ends (GO).
		static void AfterGo(int frames)
		{
			int signals = Count("play SE_SIGNAL_2");
			StepUntil(() => Count("play SE_SIGNAL_2") > signals);
			Player.Step(frames);
		}

		// Every course's obstacle comes 120 frames after GO, and a jump then clears it.
		static void JumpTheObstacle()
		{
			AfterGo(120);
			Tap(480, 320);
		}

		// The obstacle jumped, then jumps that pass over the second and third coins: only the first is taken.
		static void JumpOverTheLastCoins()
		{
			JumpTheObstacle();
			Player.Step(100);
			Tap(480, 320);
			Player.Step(94);
			Tap(480, 320);
		}

		static float CameraSpeed()
		{
			float x = MainCamera.transform.position.x;
			Player.Step();
			return MainCamera.transform.position.x - x;
		}

		static void Tap(float x, float y)
		{
			Player.Touch(TouchPhase.Began, x, y);
			Player.Step();
			Player.Touch(TouchPhase.Ended, x, y);
			Player.Step();
		}

		// Where the pause sprite sits once the countdown is over, in screen pixels.
		static void TapPauseSprite()
		{
			float x = -Screen.width * 240 / Screen.height + 37;
			Tap(x * Screen.height / 480 + Screen.width / 2, 202f * Screen.height / 480 + Screen.height / 2);
		}

		[Fact]
		public void RidingACourseCountsDownJumpsCollectsTheMedalsAndSavesTheClearAtTheGoal()
		{
			ToMainMenu();
			int ride = Player.Log.Count;
			StartRide(1, 3);

			AfterGo(0);
			Assert.Equal(3, Count("play SE_SIGNAL_1"));
			Assert.True(Logged("play SE_START_JINGLE"));
			Assert.True(Logged("play STAGE_01"));
			Assert.True(AudioManager.IsPlayBgm(0));

			Player.Step(119);
			Tap(480, 320);
			Player.Step(13);
			Tap(480, 320);
			Player.Step(13);
			Tap(480, 320);
			Assert.Equal(1, Count("play SE_JUMP_1"));
			Assert.Equal(1, Count("play SE_JUMP_2"));
			Assert.Equal(1, Count("play SE_JUMP_3"));

			StepUntil(() => Logged("play SE_GOAL_JINGLE"));
			Assert.True(Logged("play SE_ITEM_JET"));
			Assert.False(AudioManager.IsPlayBgm(0));
			Assert.Equal(3, Count("play SE_COIN"));
			StepUntilResultOrInfo();

			Assert.Equal("ゴール！", Label("ResultTitleLabel"));
			Assert.True(Shown("ResultCoin1") && Shown("ResultCoin2") && Shown("ResultCoin3"));
			Assert.True(Logged("GA screen /GoalCourceDialog/1/3"));
			Assert.DoesNotContain(Player.Log.Skip(ride), l => l.StartsWith("Exception"));
			Restart();
			StartToTitle();
			Assert.Equal(3, DataManager.SaveData.GetCourseCoinCount(1, 3));
			Assert.True(DataManager.SaveData.IsGetCrown(1, 3));
			Assert.True(DataManager.SaveData.IsClear(1, 3));
			Assert.False(DataManager.SaveData.IsClear(1, 4));
		}

		[Fact]
		public void FallingHittingAWallOrCrashingIsAMissThatClearsNothing()
		{
			ToMainMenu();
			foreach (int[] ride in new[] { new[] { 1, 2, ChariVehicle.WALL }, new[] { 1, 4, ChariVehicle.FALL }, new[] { 2, 4, ChariVehicle.CRASH } }) {
				StartRide(ride[0], ride[1]);
				StepUntilResultOrInfo();

				Assert.True(Logged("MISS: " + ride[2]), "course " + ride[0] + "-" + ride[1]);
				Assert.False(Logged("play SE_GOAL_JINGLE"));
				Assert.Equal("ミス！", Label("ResultTitleLabel"));
				Assert.False(Shown("ResultCoin1") || Shown("ResultRankingButton"));
				Assert.True(Logged("GA screen /MissCourceDialog/" + ride[0] + "/" + ride[1]));
				Assert.False(DataManager.SaveData.IsClear(ride[0], ride[1]));

				TapBack(SceneName.SceneCourseSelect);
				Player.Log.Clear();
			}
			Assert.Equal(0, DataManager.SaveData.GetTotalCoinCount());
		}

		[Fact]
		public void TappingThePauseSpriteOrLeavingTheAppPausesTheRideUntilResumed()
		{
			ToMainMenu();
			StartRide(1, 3);
			StepUntil(() => !Game.IsStartWait());

			TapPauseSprite();
			Assert.True(Logged("play SE_KETTEI"));
			Assert.True(Shown("PauseMenu"));
			float x = MainCamera.transform.position.x;
			Player.Step(30);
			Assert.Equal(x, MainCamera.transform.position.x);

			Player.Tap("PauseResumeButton");
			Player.Step(2);
			Assert.False(Shown("PauseMenu"));
			Player.Step(10);
			Assert.True(MainCamera.transform.position.x > x);

			Player.Pause(true);
			Player.Step();
			Player.Pause(false);
			Player.Step();
			Assert.True(Shown("PauseMenu"));
			x = MainCamera.transform.position.x;
			Player.Step(30);
			Assert.Equal(x, MainCamera.transform.position.x);

			Player.Tap("PauseBackButton");
			StepUntil(() => AppManager.CurrentSceneName == SceneName.SceneCourseSelect.ToString() && !AppManager.IsSceneChanging);
			Assert.True(Logged("play SE_CANCEL"));
			Assert.False(DataManager.SaveData.IsClear(1, 3));
		}

		[Fact]
		public void GrandPrixRunsOnUntilTheMissThenRanksTheDistanceAndShowsIt()
		{
			TalbetoForCharisoDX2.RestoreSession();
			ToMainMenu();
			DataManager.SaveData.UserName = "Player";
			PlayGrandPrix();
			var distances = new List<int>();
			StepUntil(() => {
				distances.Add(TalbetoController.getScore());
				return Logged("play SE_CRASH");
			});
			int last = distances[distances.Count - 1];
			int first = distances.FindIndex(d => d > 0);
			int end = distances.Count - 60;
			Assert.True(last > 1000, "distance " + last);
			Assert.True(distances[end] - distances[end - 300] > distances[first + 300] - distances[first], "no faster later");

			StepUntilResultOrInfo();
			ReadInfoLines();
			Assert.Equal(last, DataManager.SaveData.Highscore);
			Assert.Equal(last, DataManager.SaveData.Totalscore);
			Assert.True(Logged("Social ReportScore LEADERBOARD_ID_GRANDPRIX " + last));
			Assert.True(Logged("Social ReportProgress ACHIEVEMENT_ID_FIRST_GRANDPRIX 100"));
			Assert.True(FriendRanking.IsShowing);
			Assert.False(Shown("ResultDialog"));
			StepUntil(() => Shown("ValueLabel"));
			Assert.Equal(last.ToString(), Label("ValueLabel"));

			Player.Tap("CloseButton");
			StepUntil(() => Shown("ResultDialog"));
			Assert.Equal("グランプリ", Label("ResultTitleLabel"));
			Assert.Equal(last + "m", Label("ResultScoreLabel"));
			Player.Tap("ResultRankingButton");
			StepUntil(() => Shown("ValueLabel"));
			Player.Tap("CloseButton");
			StepUntil(() => Shown("ResultDialog"));
			Assert.Equal(1, Count("GA screen /GrandPrixResultDialog"));
			TapBack(SceneName.SceneMainMenu);
		}

		[Fact]
		public void HelpScreenShowsTheCoursesHelpImagesInTurnEachUntilItsTimeIsUp()
		{
			string resources = Path.Combine(DataPath, "Resources");
			Copy(Player.ResourcesRoot, resources);
			File.WriteAllBytes(Path.Combine(resources, "HelpImage", "HelpGameGlider.bytes"), new Texture2D(640, 200).EncodeToPNG());
			File.WriteAllBytes(Path.Combine(resources, "HelpImage", "HelpGameHazard01kumo.bytes"), new Texture2D(320, 200).EncodeToPNG());
			Player.ResourcesRoot = resources;
			ToMainMenu();

			StartRide(1, 2);
			HelpScreen help = MainCamera.GetComponent<HelpScreen>();
			int shown = Player.FrameCount;
			float first = UnityEngine.Object.FindObjectsOfType<SimpleSprite>().Single(s => s.height == 200 && (s.width == 640 || s.width == 320)).width;
			Assert.False(Logged("play SE_START_JINGLE"));

			StepUntil(() => help.HelpMaterial.mainTexture == null);
			Assert.InRange(Player.FrameCount - shown, 55, 65);
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SimpleSprite>(), s => s.width == first);
			StepUntil(() => Logged("play SE_START_JINGLE"));

			StepUntilResultOrInfo();
			TapBack(SceneName.SceneCourseSelect);
			PlayCourse(1, 2);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<SimpleSprite>(), s => s.height == 200 && s.width == (first == 640 ? 320 : 640));
		}

		[Fact]
		public void AchievementsAreReportedOnceEach()
		{
			ToMainMenu();
			StartRide(1, 1);
			JumpTheObstacle();
			StepUntilResultOrInfo();
			Assert.Equal(1, Count("Social ReportProgress ACHIEVEMENT_ID_FIRST_GALAXY_TOUR 100"));
			Assert.False(Logged("Social ReportProgress ACHIEVEMENT_ID_COMPLETE_GALAXY_TOUR 100"));

			TapRetry();
			Player.Log.Clear();
			JumpTheObstacle();
			StepUntilResultOrInfo();
			Assert.Equal("ゴール！", Label("ResultTitleLabel"));
			Assert.False(Logged("Social ReportProgress ACHIEVEMENT_ID_FIRST_GALAXY_TOUR 100"));

			foreach (int stage in new[] { 13, 101 }) {
				TapBack(SceneName.SceneCourseSelect);
				StartRide(stage, 1);
				JumpTheObstacle();
				StepUntilResultOrInfo();
			}
			Assert.Equal(1, Count("Social ReportProgress ACHIEVEMENT_ID_COMPLETE_GALAXY_TOUR 100"));
			Assert.Equal(1, Count("Social ReportProgress ACHIEVEMENT_ID_FIRST_MOON 100"));
			Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("ArchveFirstChallengeMoon", 0));
		}

		[Fact]
		public void GoalKeepsTheBestMedalsAlignedAndRewardsTheFirstClearOfAStageOnce()
		{
			ToMainMenu();
			SaveData save = DataManager.SaveData;
			save.NormalCoinFlag[0][4] = 7;
			save.NormalCrownFlag[0][4] = 1;
			save.NormalClearFlag[0][4] = 1;
			DataManager.Save();

			StartRide(1, 5);
			JumpOverTheLastCoins();
			StepUntilResultOrInfo();
			Assert.False(Shown("InfoDialog"));
			Assert.True(Shown("ResultCoin1") && !Shown("ResultCoin2") && !Shown("ResultCoin3"));
			Assert.Equal(3, save.GetCourseCoinCount(1, 5));
			Assert.True(save.IsGetCrown(1, 5));

			TapBack(SceneName.SceneCourseSelect);
			StartRide(2, 5);
			JumpOverTheLastCoins();
			StepUntilResultOrInfo();
			int lives = LifeManager.Life();
			Assert.Equal(new[] { "はじめて、このステージを制覇！　チャリ＋３" }, ReadInfoLines());
			Assert.Equal(lives + 3, LifeManager.Life());
			Assert.Equal(1, save.NormalCoinFlag[1][4]);
			Assert.False(save.IsGetCrown(2, 5));
			Assert.True(save.IsClear(2, 5));

			TapRetry();
			JumpTheObstacle();
			StepUntilResultOrInfo();
			Assert.False(Shown("InfoDialog"));
		}

		[Fact]
		public void JetSpeedsTheBikeUpFromItsPickUp()
		{
			ToMainMenu();
			StartRide(1, 3);
			JumpTheObstacle();
			Player.Step(60);
			Assert.InRange(CameraSpeed(), 15, 25);
			StepUntil(() => Logged("play SE_ITEM_JET"));
			Player.Step(10);
			Assert.True(CameraSpeed() > 40);
		}

		[Fact]
		public void TrampolineZoomsTheCameraOutUntilTheBikeLands()
		{
			ToMainMenu();
			StartRide(1, 1);
			JumpTheObstacle();
			StepUntil(() => Logged("play SE_TRAMPOLIN"));

			float widest = 0;
			for (int i = 0; i < 17; i++) {
				Player.Step();
				widest = Math.Max(widest, MainCamera.orthographicSize);
			}
			Assert.Equal(1000f, MainCamera.orthographicSize);
			StepUntil(() => MainCamera.orthographicSize == 800f, 120);
			Assert.Equal(1000f, widest);
		}

		[Fact]
		public void GrandPrixBonusesAreGivenOnceWhenTheirThresholdsAreCrossed()
		{
			ToMainMenu();
			DataManager.SaveData.Totalscore = 49000;
			DataManager.Save();
			while (LifeManager.Life() > 1) {
				LifeManager.DecrementLife();
			}
			DataManager.SaveData.UserName = "Player";
			PlayGrandPrix();
			StepUntil(() => Shown("InfoDialog"));

			Assert.Equal(new[] { "はじめて1000ｍ突破！　チャリ全回復", "たくさん走ったご褒美にチャリを全回復！" }, ReadInfoLines());
			Assert.Equal(LifeManager.LifeMax(), LifeManager.Life());
			Assert.True(DataManager.SaveData.Totalscore > 50000);

			Player.Tap("CloseButton");
			StepUntil(() => Shown("ResultDialog"));
			TapRetry();
			StepUntil(() => FriendRanking.IsShowing || Shown("InfoDialog"));
			Assert.False(Shown("InfoDialog"));
		}

		[Fact]
		public void BackAfterTheFirstClearOfTheToursLastCourseShowsTheEndingOnce()
		{
			ToMainMenu();
			StartRide(AppManager.TourNormalStageNum, 5);
			JumpTheObstacle();
			StepUntilResultOrInfo();
			ReadInfoLines();

			const string plus = "AppManager/ChariStockButton/ChariButtonPositionBase/ChariButtonBaseSprite/ChariButtonPlusSprite";
			TapBack(SceneName.SceneCredit);
			Assert.True(Logged("play ENDING"));
			Assert.False(Shown(plus) || Shown("AppManager/BgWithHeaderFooter/BackButton"));
			StepUntil(() => Shown("AppManager/BgWithHeaderFooter/BackButton"), 200);
			Assert.True(Shown(plus));
			BackToMainMenu();

			Restart();
			ToMainMenu();
			Assert.True(DataManager.SaveData.IsSawEnding);
			StartRide(AppManager.TourNormalStageNum, 5);
			JumpTheObstacle();
			StepUntilResultOrInfo();
			TapBack(SceneName.SceneCourseSelect);
		}

		[Fact]
		public void RetryWithoutLivesOffersTheShopAndLeavesTheGameForIt()
		{
			ToMainMenu();
			StartRide(1, 2);
			StepUntilResultOrInfo();
			while (LifeManager.Life() > 0) {
				LifeManager.DecrementLife();
			}

			Player.Tap("ResultRetryButton");
			Player.Step(2);
			Assert.True(Logged("play SE_ERROR"));
			Assert.True(Shown("ChariEmptyDialog(Clone)"));
			Player.Tap("ResultBackButton");
			Player.Step(30);
			Assert.Equal(SceneName.MainGame.ToString(), AppManager.CurrentSceneName);

			Player.Tap("ButtonToShop");
			StepUntil(() => AppManager.CurrentSceneName == SceneName.SceneShop.ToString());
			Assert.False(Shown("ResultRetryButton") || Shown("ResultBackButton"));
		}
	}
}
