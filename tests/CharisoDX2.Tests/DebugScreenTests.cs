using System;
using UnityEngine.Purchasing;
using StandIn;
using UnityEngine;
using Xunit;

namespace CharisoDX2.Tests
{
	public class DebugScreenTests : GameTest
	{
		static void Click(string label)
		{
			Player.Click(label);
			Player.Step();
		}

		static bool Drawn(string control)
		{
			return Player.GuiControls.Contains(control);
		}

		static string LifeButton()
		{
			return Player.GuiControls.Find(c => c.StartsWith("Button: LIFE[")).Substring("Button: ".Length);
		}

		static RankingListItem[] RankingRows()
		{
			return UnityEngine.Object.FindObjectsOfType<RankingListItem>();
		}

		static string DialogText(CommonDialog dialog, string label)
		{
			return Helper.FindChildComponent<UILabel>(dialog.gameObject, label).text;
		}

		[Fact]
		public void ParameterDebugPicksTheGrandPrixCourseAndItsParameterWindowSavesLoadsAndGoesToTheTitle()
		{
			StartToTitle();
			try {
				GameObject screen = new GameObject("ParameterDebug");
				screen.AddComponent<ParameterDebug>();
				Player.Step();
				Assert.True(Drawn("Window: SELECT GRANDPRIX COURSE"));
				Assert.True(Drawn("Button: NORMAL SET 7") && Drawn("Button: HARD SET 1"));

				Click("HARD SET 7");
				Player.Step();
				Assert.True(Drawn("Button: HARD 7 START"));
				Click("NORMAL SET 2");
				Player.Step();
				Assert.True(Drawn("Button: NORMAL 2 START"));
				Click("NORMAL 2 START");
				Player.Step();
				Assert.Empty(Player.GuiControls);

				UnityEngine.Object.Destroy(screen);
				Player.Step();
				ParameterDebug.courseSelect = false;
				screen = new GameObject("ParameterDebug");
				screen.AddComponent<ParameterDebug>();
				Player.Step();
				Assert.True(Drawn("Window: PARAMETER CHANGE"));
				Assert.True(Drawn("Label: SPEED: 30") && Drawn("Label: ジャンプ高さ: 300"));

				Click("SAVE");
				Player.Step();
				Assert.True(Drawn("Window: SAVE PARAMETER SET"));
				Click("PARAM SET 2");
				Assert.Equal("30,35,12,16,2,16,0,50", PlayerPrefs.GetString("PARAMSET2", ""));

				PlayerPrefs.SetString("PARAMSET3", "45,40,10,20,3,12,2,60");
				Click("LOAD");
				Click("戻る");
				Player.Step();
				Assert.True(Drawn("Label: SPEED: 30"));
				Click("LOAD");
				Player.Step();
				Assert.True(Drawn("Window: LOAD PARAMETER SET"));
				Click("PARAM SET 3");
				Player.Step();
				Assert.True(Drawn("Label: SPEED: 45") && Drawn("Label: ACCEL: 40") && Drawn("Label: ジャンプ高さ: 250"));
				Click("LOAD");
				Click("PARAM SET 2");
				Player.Step();
				Assert.True(Drawn("Label: SPEED: 30"));

				GameObject title = GameObject.Find("TitleScene");
				Click("タイトル");
				Player.Step();
				Assert.True(title == null && screen == null);
				Assert.NotNull(GameObject.Find("TitleScene"));
				Assert.Equal("TitleScene", Application.loadedLevelName);
				Assert.Empty(Player.GuiControls);
			}
			finally {
				ParameterDebug.courseSelect = true;
				ParameterDebug.IsActive = false;
			}
		}

		[Fact]
		public void SceneHideTestKeysAskAppManagerToShowTheHideAndStackTestScenes()
		{
			StartToTitle();
			new GameObject("HideTestScreen").AddComponent<SceneHideTest>();
			GameObject title = GameObject.Find("TitleScene");

			Player.Key(KeyCode.H);
			Player.Step();
			StepUntil(() => !AppManager.IsSceneChanging);
			GameObject hideScene = GameObject.Find("SceneHideTest");
			Assert.Equal("SceneHideTest", AppManager.CurrentSceneName);
			Assert.True(hideScene != null && !title.activeSelf);

			Player.Key(KeyCode.S);
			Player.Step();
			StepUntil(() => !AppManager.IsSceneChanging);
			Assert.Equal("SceneStackTest", AppManager.CurrentSceneName);
			Assert.False(hideScene.activeSelf);

			Player.Key(KeyCode.H);
			Player.Step(2);
			Assert.Equal("SceneHideTest", AppManager.CurrentSceneName);
			Assert.True(hideScene.activeSelf);
			Assert.Null(GameObject.Find("SceneStackTest"));
		}

		[Fact]
		public void ScenePurchaseTestBuysTheMoonStageOnlyOnceItIsPaidAndShowsEachStoreErrorInItsLabel()
		{
			StartToTitle();
			GameObject screen = new GameObject("PurchaseTestScreen");
			screen.AddComponent<ScenePurchaseTest>();
			try {
				Player.Step();
				Assert.True(Drawn("Label: id: dx_moon, status: not-purchase") && Drawn("Label: [  ]"));

				Click("BuyStage");
				StepUntil(() => Drawn("Label: [ PurchaseError ]"), 10);
				Assert.False(DataManager.SaveData.StagePurchasedFlagMap["dx_moon"]);

				StandardPurchasingModule.MarkPaid("dx_moon");
				Click("BuyStage");
				StepUntil(() => Drawn("Label: [ Purchased: dx_moon ]"), 10);
				Assert.True(DataManager.SaveData.StagePurchasedFlagMap["dx_moon"]);
				Assert.True(Drawn("Label: id: dx_moon, status: puarchased") && Drawn("Button: Play") && !Drawn("Button: BuyStage"));

				Click("BuyLife");
				StepUntil(() => Drawn("Label: [ PurchaseError ]"), 10);

				Click("Play");
				Player.Step();
				CommonDialog dialog = Array.Find(UnityEngine.Object.FindObjectsOfType<CommonDialog>(), d => DialogText(d, "MessageLabel") == "ゲームプレイ中…");
				Assert.Equal("戻る", DialogText(dialog, "PositiveLabel"));
			}
			finally {
				UnityEngine.Object.DestroyImmediate(screen);
			}
		}

		[Fact]
		public void SceneTalbeToTestUsesAndAddsLivesAndGoesBackToTheMainMenu()
		{
			StartToTitle();
			GameObject title = GameObject.Find("TitleScene");
			SceneTalbeToTest screen = new GameObject("SceneTalbeToTest").AddComponent<SceneTalbeToTest>();
			try {
				Player.Step();
				Assert.Equal("LIFE[10] FULL", LifeButton());
				Assert.True(Drawn("Label: Registered:True") && Drawn("Label: Loggedin:True"));

				Click(LifeButton());
				Player.Step();
				Assert.Matches(@"^LIFE\[9\] ", LifeButton());
				Assert.True(Logged("play SE_COURSE_KETTEI"));
				Click("Add");
				Player.Step();
				Assert.Matches(@"^LIFE\[10\] ", LifeButton());

				Click("Back");
				StepUntil(() => AppManager.CurrentSceneName == "SceneMainMenu" && !AppManager.IsSceneChanging, 30);
				Assert.True(Logged("play SE_CANCEL"));
				Assert.False(title.activeSelf);
			}
			finally {
				TalbetoController.asyncFetchRankingCurrentWithStageCallback -= screen.gotTalbetoCurrentRankingData;
			}
		}

		[Fact]
		public void SandBoxOpensTheFriendRankingDialogInResultModeAtStart()
		{
			StartToTitle();
			new GameObject("SandBox").AddComponent<SandBox>();
			StepUntil(() => RankingRows().Length > 0, 10);
			Assert.True(FriendRanking.IsShowing);
			Assert.NotNull(GameObject.Find("TitleScene/FriendRanking(Clone)/CloseButton"));
			Assert.Equal(10, GameObject.Find("TitleScene/FriendRanking(Clone)").layer);
			Assert.NotNull(GameObject.Find("TitleScene/FriendRanking(Clone)/ColiderMask"));
		}
	}
}
