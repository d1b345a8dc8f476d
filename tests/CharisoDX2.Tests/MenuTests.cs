using System;
using System.IO;
using StandIn;
using StandIn.Talbeto;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace CharisoDX2.Tests
{
	public class MenuTests : GameTest
	{
		static void Open(string action, SceneName scene)
		{
			TapMainMenu(action);
			StepUntil(() => Showing(scene));
		}

		static void Back(SceneName scene)
		{
			Tap("AppManager/BgWithHeaderFooter/BackButton");
			StepUntil(() => Showing(scene));
		}

		static T Find<T>(string path) where T : Component
		{
			GameObject go = GameObject.Find(path);
			return go == null ? null : go.GetComponent<T>();
		}

		static string Text(string path)
		{
			UILabel label = Find<UILabel>(path);
			return label == null ? null : label.text;
		}

		// Typing into the input of the dialog in front.
		static void TypeIn(string text)
		{
			Player.Input(Program.PathOf(Helper.FindChild(Dialog().gameObject, "InputLabel")), text);
			Player.Step();
		}

		const string Stages = "SceneStageSelect/ScrollListPanel/UIGrid/item_";
		const string Specials = "SceneSpecialStage/ScrollListPanel/UIGrid/item_";

		static GameObject Panel(string path)
		{
			return GameObject.Find(path + "/StageSelectPanel(Clone)");
		}

		static bool Unlocked(string path)
		{
			return Find<UISprite>(path + "/StageSelectPanel(Clone)/LocalScaler/Pane").spriteName == "MainMenuItemStageWindow"
				&& GameObject.Find(path + "/StageSelectPanel(Clone)/LocalScaler/UnlockedElements") != null;
		}

		static void TapPanel(string path)
		{
			Player.Tap(path + "/StageSelectPanel(Clone)");
			Player.Step(2);
		}

		static byte[] Png(int width, int height)
		{
			return new Texture2D(width, height).EncodeToPNG();
		}

		[Fact]
		public void TheMainMenuOffersTheServersFiveModeBannersAndEachOpensItsSceneAndGoesBack()
		{
			ToMainMenu();

			MainMenuPanel[] panels = UnityEngine.Object.FindObjectsOfType<MainMenuPanel>();
			Assert.Equal(5, panels.Length);
			Assert.All(panels, p => Assert.Equal(400, p.GetComponent<UITexture>().mainTexture.height));
			Assert.True(Logged("message:asyncFetchBanner_http://cdn.talbeto.example/talbeto/banner/GalaxyTour.png"));
			Assert.Equal(455f / 1530f, Find<UIScrollBar>("SceneMainMenu/InvisibleScrollBar").value, 4);
			string[][] modes = {
				new[] { "GalaxyTour", "SceneStageSelect", "/GalaxyTour" },
				new[] { "Special", "SceneSpecialStage", "/SpecialStage" },
				new[] { "Shop", "SceneShop", "/Shop" },
				new[] { "Credit", "SceneCredit", "/Credits" },
			};
			foreach (string[] mode in modes) {
				Open(mode[0], (SceneName)Enum.Parse(typeof(SceneName), mode[1]));
				Assert.True(Logged("GA screen " + mode[2]));
				Back(SceneName.SceneMainMenu);
			}
			Back(SceneName.TitleScene);
		}

		[Fact]
		public void TheMainMenuShowsTalbetosRelatedItemsAndTheirActionsOpenALinkOrAStageOrItsPurchase()
		{
			TalbetoForCharisoDX2.AddRelatedItem("charDX2://Stage/101", 3, "http://cdn/moon.png", "http://cdn/moon-l.png", 0);
			TalbetoForCharisoDX2.AddRelatedItem("http://example.com/app", 3, "http://cdn/app.png", "http://cdn/app-l.png", 2);
			TalbetoForCharisoDX2.SetBanner("http://cdn/moon-l.png", Png(290, 190));
			TalbetoForCharisoDX2.SetBanner("http://cdn/app-l.png", Png(290, 191));
			ToMainMenu();

			Assert.Equal(new[] { 400, 190, 191 }, Array.ConvertAll(new[] { "GalaxyTour", "Stage/101", "example.com/app" }, action => Array.Find(
				UnityEngine.Object.FindObjectsOfType<MainMenuPanel>(), p => p.Info.url.EndsWith("://" + action)).GetComponent<UITexture>().mainTexture.height));
			Assert.Equal("￥100", Text("ItemsRoot/PanelTemplatePrefab(Clone)/StageSelectAttachmentSpecial(Clone)/PriceLabel"));
			Assert.Contains(Player.Log, l => l.StartsWith("GA event CharisoDX2 MainMenu LoadingTime MainMenu Success "));

			TapMainMenu("example.com/app", 2);
			Assert.True(Logged("OpenURL http://example.com/app"));

			TapMainMenu("Stage/101", 2);
			Assert.Equal("MOON", Text("SceneMainMenu/StagePurchaseDialog(Clone)/TitleLabel"));
			Assert.Equal("￥100", Text("SceneMainMenu/StagePurchaseDialog(Clone)/PriceLabel"));
			StandardPurchasingModule.MarkPaid("dx_moon");
			Player.Tap("SceneMainMenu/StagePurchaseDialog(Clone)/ButtonPurchase");
			Player.Step(4);
			Assert.Null(Dialog());
			Assert.True(DataManager.SaveData.StagePurchasedFlagMap["dx_moon"]);
			Assert.Null(GameObject.Find("StageSelectAttachmentSpecial(Clone)/PriceLabel"));

			Open("Stage/101", SceneName.SceneCourseSelect);
			Assert.Equal(101, MainGame.stageNo);
			Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<CourseSelectPanel>().Length);
			Back(SceneName.SceneMainMenu);
		}

		[Fact]
		public void GrandPrixAsksForANameRefusesAnEmptyOrNgOneAndRegistersItWithTheServerAfterAnError()
		{
			ToMainMenu();

			TapMainMenu("GrandPrix", 2);
			Assert.Equal("名前を入力して下さい。", DialogMessage());
			TapDialog("ButtonPositive");
			Assert.StartsWith("名前を入力して下さい。\nGRAND PRIXで遊ぶには", DialogMessage());
			TapDialog("ButtonPositive");
			TypeIn("しね太郎");
			TapDialog("ButtonPositive");
			Assert.Equal("不適切な単語が含まれています。", DialogMessage());
			TapDialog("ButtonPositive");

			TypeIn("チャリ太郎");
			TalbetoForCharisoDX2.FailNext("asyncUpdateDisplayName", "ERROR_asyncUpdateDisplayName/Timeout");
			TapDialog("ButtonPositive");
			Assert.StartsWith("通信エラーで登録できませんでした。", DialogMessage());
			Assert.Equal("", DataManager.SaveData.UserName);
			TapDialog("ButtonPositive");
			Assert.Null(Dialog());

			TapMainMenu("GrandPrix", 2);
			TypeIn("チャリ次郎");
			TapDialog("ButtonPositive");
			StepUntil(() => AppManager.CurrentSceneName == "SceneFriendBattle");
			Assert.Equal("チャリ次郎", DataManager.SaveData.UserName);
		}

		[Fact]
		public void TheFirstGalaxyTourOpensStageOneWithTheEffectOnceAndShowsTheOthersLockedByMedals()
		{
			string server = Path.Combine(DataPath, "server");
			Copy(Player.ServerRoot, server);
			string sprite = Path.Combine(server, "dx2", "v4", "ui", "android", "ui_galaxytour.unity3d", "MainMenuItemStageOusi.bytes");
			File.Copy(sprite, Path.ChangeExtension(sprite, ".png"));
			Player.ServerRoot = server;
			ToMainMenu();
			Open("GalaxyTour", SceneName.SceneStageSelect);

			StepUntil(() => GameObject.Find("SceneStageSelect/StageOpenFx(Clone)") != null, 10);
			Assert.Null(Panel(Stages + "1"));
			StepUntil(() => GameObject.Find("StageOpenFx(Clone)") == null);
			Assert.True(Unlocked(Stages + "1"));
			Assert.False(Unlocked(Stages + "2"));
			Assert.Equal("3", Text(Stages + "3/StageSelectPanel(Clone)/LocalScaler/LockedElements/LockedCoin/LockedCoinLabel"));
			Assert.Null(Panel(Stages + "4"));
			Assert.Equal("★～★★", Text(Stages + "1/StageSelectPanel(Clone)/LocalScaler/UnlockedElements/DifficultyLabel"));

			Back(SceneName.SceneMainMenu);
			Open("GalaxyTour", SceneName.SceneStageSelect);
			Player.Step(10);
			Assert.Null(GameObject.Find("StageOpenFx(Clone)"));

			TapPanel(Stages + "2");
			Assert.True(Logged("play SE_ERROR"));
			TapPanel(Stages + "1");
			StepUntil(() => Showing(SceneName.SceneCourseSelect));
			Assert.Equal(1, DataManager.SaveData.LastSelectStage);
			Back(SceneName.SceneStageSelect);
		}

		[Fact]
		public void AStageUnlocksOnlyOnceThePreviousIsClearedAndTheMedalsAreWonThroughTheLockDialog()
		{
			ToMainMenu();
			SaveData save = DataManager.SaveData;
			save.NormalUnlockFlag[0] = save.NormalUnlockFlag[1] = 1;
			save.NormalClearFlag[1][4] = 1;
			save.NormalCoinFlag[0][0] = 3;
			Open("GalaxyTour", SceneName.SceneStageSelect);

			Player.Step(10);
			Assert.Null(GameObject.Find("StageLockDialog(Clone)"));
			Assert.False(Unlocked(Stages + "3"));
			TapPanel(Stages + "3");
			Assert.True(Logged("play SE_ERROR"));
			Assert.Equal("3", Text(Stages + "3/StageSelectPanel(Clone)/StageLockDialog(Clone)/LockDialogCoinLabel"));
			Player.Tap(Stages + "3/StageSelectPanel(Clone)/StageLockDialog(Clone)");
			StepUntil(() => GameObject.Find("StageLockDialog(Clone)") == null, 60);
			Assert.False(save.IsUnlockStage(3));

			save.NormalCoinFlag[1][0] = 1;
			Back(SceneName.SceneMainMenu);
			Open("GalaxyTour", SceneName.SceneStageSelect);
			StepUntil(() => GameObject.Find("SceneStageSelect/StageLockDialog(Clone)") != null, 10);
			Player.Step();
			Assert.Equal("3", Text("SceneStageSelect/StageLockDialog(Clone)/LockDialogCoinLabel"));
			Player.Tap("SceneStageSelect/StageLockDialog(Clone)");
			StepUntil(() => GameObject.Find("SceneStageSelect/StageOpenFx(Clone)") != null, 60);
			Assert.True(Logged("play SE_ITEM_EQUIP"));
			StepUntil(() => GameObject.Find("StageOpenFx(Clone)") == null);
			Assert.True(Unlocked(Stages + "3"));

			Restart();
			Start();
			StepUntil(() => DataManager.IsReadyDatabase);
			Assert.True(DataManager.SaveData.IsUnlockStage(3));
			Assert.False(DataManager.SaveData.IsUnlockStage(4));
		}

		[Fact]
		public void CourseSelectShowsTheMedalsStartsAtTheLastPlayedCourseAndTheChosenOneStartsTheGameForALife()
		{
			TalbetoForCharisoDX2.AddFriend("20000001", "ともだち");
			TalbetoForCharisoDX2.AddScore("worldtour/", "20000001", 12);
			ToMainMenu();
			SaveData save = DataManager.SaveData;
			save.NormalUnlockFlag[0] = 1;
			save.NormalClearFlag[0][0] = save.NormalClearFlag[0][1] = 1;
			save.NormalCoinFlag[0][0] = 3;
			save.NormalCrownFlag[0][0] = 1;
			save.NormalCoinFlag[0][1] = 4;
			save.LastSelectCourse[0] = 3;
			Open("GalaxyTour", SceneName.SceneStageSelect);
			StepUntil(() => GameObject.Find(Stages + "1/StageSelectPanel(Clone)/FriendProgressIcon(Clone)") != null, 10);
			TapPanel(Stages + "1");
			StepUntil(() => Showing(SceneName.SceneCourseSelect));

			const string course = "SceneCourseSelect/StaticItemsRoot/item";
			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<CourseSelectPanel>().Length);
			Assert.Equal("2", Text(course + "1/CourseButtonPane/UnlockedElements/CoinLabel"));
			Assert.NotNull(GameObject.Find(course + "1/CourseButtonPane/UnlockedElements/CrownSprite"));
			Assert.Equal("1", Text(course + "2/CourseButtonPane/UnlockedElements/CoinLabel"));
			Assert.Null(GameObject.Find(course + "2/CourseButtonPane/UnlockedElements/CrownSprite"));
			Assert.NotNull(GameObject.Find(course + "3/CourseButtonPane/UnlockedElements"));
			Assert.NotNull(GameObject.Find(course + "4/CourseButtonPane/LockedElements"));
			Assert.Equal(376f / 752f, Find<UIScrollBar>("SceneCourseSelect/InvisibleScrollBar").value, 4);
			StepUntil(() => GameObject.Find(course + "2/CourseButtonPane/FriendProgressIcon(Clone)") != null, 10);
			Assert.True(Logged("GA screen /CourseSelect/1"));

			int lives = LifeManager.Life();
			Player.Tap(course + "4/CourseButtonPane");
			Player.Step(2);
			Assert.Equal("SceneCourseSelect", AppManager.CurrentSceneName);
			Player.Tap(course + "3/CourseButtonPane");
			StepUntil(() => AppManager.CurrentSceneName == "MainGame");
			Assert.Equal(3, MainGame.courseNo);
			Assert.Equal(lives - 1, LifeManager.Life());
			Assert.Equal(3, save.GetLastPlayCourse(1));
			Assert.True(Logged("play SE_COURSE_KETTEI"));
			Assert.True(Logged("GA event CharisoDX2 PlayCourse GalaxyTour 01-3 0"));
		}

		[Fact]
		public void SpecialStagesOfferThePurchaseOfUnboughtOnesWhichEndsUnpaidAndOpenTheBoughtOnes()
		{
			ToMainMenu();
			Open("Special", SceneName.SceneSpecialStage);
			const string dialog = "SceneSpecialStage/StagePurchaseDialog(Clone)/";

			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<StageSelectPanel>().Length);
			Assert.Equal("￥100", Text(Specials + "101/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)/PriceLabel"));
			Assert.Equal(" 無料", Text(Specials + "105/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)/PriceLabel"));
			Assert.Null(GameObject.Find(Specials + "101/StageSelectPanel(Clone)/LocalScaler/UnlockedElements/CoinAndCrown"));

			TapPanel(Specials + "101");
			Assert.Equal("MOON", Text(dialog + "TitleLabel"));
			Assert.Equal("￥100", Text(dialog + "PriceLabel"));
			Assert.Equal("特別ステージ\n全10コース", Text(dialog + "DistributionLabel"));
			Player.Tap(dialog + "ButtonPurchase");
			Player.Step(3);
			Assert.Null(Dialog());
			Assert.False(DataManager.SaveData.StagePurchasedFlagMap["dx_moon"]);

			TapPanel(Specials + "101");
			Player.Tap(dialog + "ButtonClose");
			Player.Step(2);
			Assert.Null(GameObject.Find(dialog + "TitleLabel"));
			Assert.True(Logged("play SE_CANCEL"));

			TapPanel(Specials + "105");
			Assert.Equal("COSMOPIC", Text(dialog + "TitleLabel"));
			Player.Tap(dialog + "ButtonPurchase");
			Player.Step(2);
			Assert.Null(GameObject.Find(Specials + "105/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)"));
			Assert.True(DataManager.SaveData.StagePurchasedFlagMap["dx_cosmopic"]);
			TapPanel(Specials + "105");
			StepUntil(() => Showing(SceneName.SceneCourseSelect));
			Assert.Equal(105, MainGame.stageNo);
			Back(SceneName.SceneSpecialStage);
		}

		[Fact]
		public void ABannerThatCannotBeFetchedGivesTheOfflinePanels()
		{
			TalbetoForCharisoDX2.AddRelatedItem("charDX2://Shop", 2, "http://cdn/gone.png", "http://cdn/gone-l.png", 0);
			ToMainMenu();

			MainMenuPanel[] panels = UnityEngine.Object.FindObjectsOfType<MainMenuPanel>();
			Assert.Equal(5, panels.Length);
			Assert.All(panels, p => Assert.NotNull(p.GetComponent<UITexture>().mainTexture));
			Assert.Contains(Player.Log, l => l.StartsWith("GA event CharisoDX2 MainMenu LoadingTime MainMenu Error And Create Offline Menu "));
			Open("GalaxyTour", SceneName.SceneStageSelect);
		}

		[Fact]
		public void RelatedItemsThatArriveAfterTheOfflinePanelsAddNoPanels()
		{
			TalbetoForCharisoDX2.FailNext("asyncFetchRelatedItems", "ERROR_asyncFetchRelatedItems/Timeout");
			StartToTitle();
			Player.Reachability = NetworkReachability.NotReachable;
			BackToMainMenu();
			Player.Step(5);

			Assert.True(Logged("message:asyncFetchRelatedItems"));
			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<MainMenuPanel>().Length);
		}

		[Fact]
		public void TheShopListsItsItemsAndAPurchaseEndsUnpaidUnlessTheStoreTakesThePayment()
		{
			ToMainMenu();
			Open("Shop", SceneName.SceneShop);
			const string shop = "SceneShop/ScrollList/ShopItem";

			Assert.Equal("チャリ 1台", Text(shop + "1/TitleLabel"));
			Assert.Equal("チャリのストックを\n1台増やします。", Text(shop + "1/DescriptionLabel"));
			Assert.Equal("￥100", Text(shop + "1/PriceLabel"));
			Assert.Equal("￥2500", Text(shop + "5/PriceLabel"));
			Assert.Equal("チャリ上限アップ 1", Text(shop + "6/TitleLabel"));
			int lives = LifeManager.Life();
			int max = LifeManager.LifeMax();

			Player.Tap(shop + "2");
			Player.Step(3);
			Assert.Null(Dialog());
			Assert.Equal(lives, LifeManager.Life());

			StandardPurchasingModule.MarkPaid("dxlife5");
			Player.Tap(shop + "2");
			StepUntil(() => LifeManager.Life() == lives + 5, 300);
			Assert.Null(Dialog());

			StandardPurchasingModule.MarkPaid("dxlifeup_1");
			Player.Tap(shop + "6");
			Player.Step(3);
			Assert.Equal(max + 1, LifeManager.LifeMax());
			Assert.True(DataManager.SaveData.LifeMaxPurchasedFlagMap["dxlifeup_1"]);
			Assert.Equal("チャリ上限アップ 2", Text(shop + "6/TitleLabel"));
			StepUntil(() => LifeManager.Life() == lives + 6, 300);
		}

		[Fact]
		public void PurchaseFlagsSurviveARestartAndRestoreBringsBackWhatTheStoreOwnsOnce()
		{
			ToMainMenu();
			Open("Special", SceneName.SceneSpecialStage);
			StandardPurchasingModule.MarkPaid("dx_moon");
			TapPanel(Specials + "101");
			Player.Tap("SceneSpecialStage/StagePurchaseDialog(Clone)/ButtonPurchase");
			Player.Step(3);
			Assert.Null(GameObject.Find(Specials + "101/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)"));

			StandardPurchasingModule.MarkPaid("dx_rider");
			StandardPurchasingModule.MarkPaid("dxlifeup_1");
			int max = LifeManager.LifeMax();
			AppManager.ShowRestoreButton();
			Player.Tap("AppManager/BgWithHeaderFooter/RestoreButton");
			Player.Step(3);
			Assert.Null(Dialog());
			Assert.Null(GameObject.Find(Specials + "102/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)"));
			Assert.NotNull(GameObject.Find(Specials + "103/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)"));
			Assert.Equal(max + 1, LifeManager.LifeMax());

			Restart();
			ToMainMenu();
			Open("Special", SceneName.SceneSpecialStage);
			Assert.Null(GameObject.Find(Specials + "101/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)"));
			Assert.Null(GameObject.Find(Specials + "102/StageSelectPanel(Clone)/StageSelectAttachmentSpecial(Clone)"));
			Assert.True(DataManager.SaveData.LifeMaxPurchasedFlagMap["dxlifeup_1"]);
			Assert.Equal(max + 1, LifeManager.LifeMax());
			AppManager.ShowRestoreButton();
			Player.Tap("AppManager/BgWithHeaderFooter/RestoreButton");
			Player.Step(3);
			Assert.Equal(max + 1, LifeManager.LifeMax());
		}

		[Fact]
		public void TheConfigMenuSwitchesSoundAndNotificationsKeepsThemAfterARestartAndOpensTheTalbetoConfig()
		{
			StartToTitle();
			const string config = "AppManager/ConfigButton/";

			Player.Tap(config + "00_ConfigOpenButton");
			Player.Tap(config + "01_SoundButton");
			Player.Step();
			Player.Tap(config + "02_NotificationButton");
			Player.Step(2);
			Assert.Equal("ButtonSetting_SoundOff", Find<UISprite>(config + "01_SoundButton").spriteName);
			Assert.Equal("ButtonSetting_PushNotificationOff", Find<UISprite>(config + "02_NotificationButton").spriteName);

			Restart();
			StartToTitle();
			Assert.False(Logged("play TITLE"));
			Assert.Equal("ButtonSetting_SoundOff", Find<UISprite>(config + "01_SoundButton").spriteName);
			Assert.Equal("ButtonSetting_PushNotificationOff", Find<UISprite>(config + "02_NotificationButton").spriteName);
			Player.Tap(config + "01_SoundButton");
			Player.Step(2);
			Assert.True(Logged("play SE_KETTEI"));
			Assert.Equal("ButtonSetting_SoundOn", Find<UISprite>(config + "01_SoundButton").spriteName);

			Player.Tap(config + "03_TalbetoConfigButton");
			StepUntil(() => AppManager.CurrentSceneName == "SceneTalbetoConfig");
		}

		[Fact]
		public void TheHomeBannerShowsOnTheTitleAndHidesInTheMenus()
		{
			StartToTitle();
			Assert.Equal("AdMob banner YOUR_AD_UNIT_ID_HOME show", Player.Log.FindLast(l => l.StartsWith("AdMob banner YOUR_AD_UNIT_ID_HOME")));

			Player.Tap("TitleScene/TitleObject/NextButton");
			StepUntil(() => Showing(SceneName.SceneMainMenu));
			Assert.True(Logged("GA screen /MainMenu"));
			Assert.Equal("AdMob banner YOUR_AD_UNIT_ID_HOME hide", Player.Log.FindLast(l => l.StartsWith("AdMob banner YOUR_AD_UNIT_ID_HOME")));

			Back(SceneName.TitleScene);
			Assert.Equal("AdMob banner YOUR_AD_UNIT_ID_HOME show", Player.Log.FindLast(l => l.StartsWith("AdMob banner YOUR_AD_UNIT_ID_HOME")));
		}
	}
}
