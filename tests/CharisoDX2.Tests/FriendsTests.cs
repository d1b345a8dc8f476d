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
	public class FriendsTests : GameTest
	{
		const string Me = TalbetoForCharisoDX2.NEW_ACCOUNT_ID;
		const string Taro = "20000001";
		const string Hana = "20000002";
		const string Takeshi = "30000001";
		const string ChariButton = "AppManager/ChariStockButton/ChariButtonPositionBase/ChariButtonBaseSprite";

		// ---- the player's saved lives and the way to the screens ----

		static void SaveLives(int life, double minutesSinceRecovery, bool bonusTaken = true)
		{
			PlayerPrefs.SetInt("LIFE", life);
			PlayerPrefs.SetString("LIFE_RECOVER_TIME", DateTime.Now.AddMinutes(-minutesSinceRecovery).Ticks.ToString());
			if (bonusTaken) {
				PlayerPrefs.SetInt("LIFE_BONUS_DATE", Today(0));
			}
			PlayerPrefs.Save();
		}

		// Time passes: the saved start of the running recovery moves back.
		static void Wait(double minutes)
		{
			long start = long.Parse(PlayerPrefs.GetString("LIFE_RECOVER_TIME"));
			PlayerPrefs.SetString("LIFE_RECOVER_TIME", (start - TimeSpan.FromMinutes(minutes).Ticks).ToString());
		}

		static int Today(int daysAgo)
		{
			DateTime day = DateTime.Now.AddDays(-daysAgo);
			return day.Year * 10000 + day.Month * 100 + day.Day;
		}

		static void ShowScene(SceneName scene)
		{
			StepUntil(() => Showing(scene));
			Player.Step();
		}

		// The title's dialog (the daily present or the news) is closed first, as the player must.
		static void ToAccountScreen()
		{
			if (Dialog() != null) {
				TapDialog("ButtonPositive");
			}
			Tap("AppManager/ConfigButton/03_TalbetoConfigButton");
			ShowScene(SceneName.SceneTalbetoConfig);
		}

		// The main menu's Grand Prix panel opens this screen once the player has a name.
		static void ToFriendBattleAsPlayer()
		{
			DataManager.SaveData.UserName = "Player";
			ToFriendBattle();
		}

		static void BindTwitter()
		{
			Tap("SceneTalbetoConfig/TwitterButton");
			StepUntil(() => TalbetoController.hasBindedTwitter() && Dialog() == null);
			Player.Step(3);
		}

		static void Rename(string name)
		{
			TypeInto("SceneTalbetoConfig/PlayerInfo/NameInput", name);
			Tap("SceneTalbetoConfig/PlayerInfo/NameConfirmButton", 3);
			TapDialog("ButtonPositive");
		}

		static void TypeInto(string path, string text)
		{
			Player.Input(path, text);
			Player.Step();
		}

		static GameObject Find(string path)
		{
			return GameObject.Find(path);
		}

		static string Text(string path)
		{
			GameObject go = Find(path);
			return go == null ? null : go.GetComponent<UILabel>().text;
		}

		static string Sprite(string path)
		{
			GameObject go = Find(path);
			return go == null ? null : go.GetComponent<UISprite>().spriteName;
		}

		static T Child<T>(GameObject root, string name) where T : Component
		{
			return Helper.FindChildComponent<T>(root, name);
		}

		static GameObject[] Rows(string listRoot)
		{
			return Find("SceneFriendBattle/FriendRanking/" + listRoot).GetComponentsInChildren<RankingListItem>().Select(row => row.gameObject).ToArray();
		}

		static string[] FriendNames(string listRoot)
		{
			return Find(listRoot).GetComponentsInChildren<FriendListItem>().Select(row => row.UserName).ToArray();
		}

		// The minutes and seconds shown as "mm:ss" at the end of a label.
		static TimeSpan Rest(string text)
		{
			string[] parts = text.Substring(text.Length - 5).Split(':');
			return new TimeSpan(0, int.Parse(parts[0]), int.Parse(parts[1]));
		}

		// ---- jobs ----

		[Fact]
		public void WithNoLifeLeftPlayOpensTheEmptyDialogWithTheTimeToTheNextLifeAndALifeStartsTheRace()
		{
			SaveLives(0, 3);
			StartToTitle();
			ToFriendBattleAsPlayer();

			Assert.Equal("LifeNum0", Sprite(ChariButton + "/ChariButtonDigit01Sprite"));
			Tap("SceneFriendBattle/PlayButton", 3);
			Assert.True(Logged("play SE_ERROR"));
			string message = Text("SceneFriendBattle/ChariEmptyDialog(Clone)/MessageLabel");
			Assert.StartsWith("次の回復までの時間\n", message);
			Assert.InRange(Rest(message), TimeSpan.FromSeconds(410), TimeSpan.FromSeconds(420));
			Assert.InRange(Rest(Text(ChariButton + "/ChariButtonLabel")), TimeSpan.FromSeconds(410), TimeSpan.FromSeconds(420));

			Tap("SceneFriendBattle/ChariEmptyDialog(Clone)/ButtonClose", 10);
			Assert.Null(Find("SceneFriendBattle/ChariEmptyDialog(Clone)"));
			Assert.Equal(0, LifeManager.Life());

			SaveLives(0, 13);
			Restart();
			StartToTitle();
			ToFriendBattleAsPlayer();
			Assert.Equal("LifeNum1", Sprite(ChariButton + "/ChariButtonDigit01Sprite"));
			Tap("SceneFriendBattle/PlayButton", 40);
			Assert.True(Logged("play SE_COURSE_KETTEI"));
			Assert.Equal(0, LifeManager.Life());
			Player.Step(30);
			Assert.Equal("MainGame", AppManager.CurrentSceneName);
		}

		[Fact]
		public void AccountScreenRenamesThePlayerBindsTwitterListsAndRefreshesFriendsAndUnbinds()
		{
			SaveLives(5, 0);
			StartToTitle();
			ToAccountScreen();

			Assert.NotNull(Find("SceneTalbetoConfig/TwitterButton"));
			Assert.Null(Find("SceneTalbetoConfig/ConfigType2"));
			Assert.NotNull(Find("SceneTalbetoConfig/PlayerInfo/ThumbnailTex").GetComponent<UITexture>().mainTexture);

			TypeInto("SceneTalbetoConfig/PlayerInfo/NameInput", "Hanako");
			Tap("SceneTalbetoConfig/PlayerInfo/NameConfirmButton", 3);
			Assert.Equal("名前が変更されました", DialogMessage());
			Assert.Equal("Hanako", Text("SceneTalbetoConfig/PlayerInfo/NameLabel"));
			TapDialog("ButtonPositive");
			Assert.Equal("Hanako", DataManager.SaveData.UserName);

			TalbetoForCharisoDX2.FailNext("asyncUpdateDisplayName", "ERROR_asyncUpdateDisplayName/Timeout");
			TypeInto("SceneTalbetoConfig/PlayerInfo/NameInput", "Hana");
			Tap("SceneTalbetoConfig/PlayerInfo/NameConfirmButton", 3);
			Assert.Null(Dialog());
			TypeInto("SceneTalbetoConfig/PlayerInfo/NameInput", "Hanako");
			Tap("SceneTalbetoConfig/PlayerInfo/NameConfirmButton", 3);
			Assert.Equal("名前が変更されました", DialogMessage());
			TapDialog("ButtonPositive");

			BindTwitter();
			Assert.Null(Find("SceneTalbetoConfig/TwitterButton"));
			Assert.Equal("ButtonTwitter_Cancel", Sprite("SceneTalbetoConfig/ConfigType2/UnbindButton/UnbindButtonSprite"));
			Assert.Equal(new[] { "たけし", "みさき", "ゆうと" }, FriendNames("SceneTalbetoConfig/ConfigType2/FriendListRoot"));

			TalbetoForCharisoDX2.AddFriend(Hana, "Hana");
			Tap("SceneTalbetoConfig/ConfigType2/FriendUpdateButton", 4);
			Assert.Equal(new[] { "たけし", "みさき", "ゆうと", "Hana" }, FriendNames("SceneTalbetoConfig/ConfigType2/FriendListRoot"));

			Tap("SceneTalbetoConfig/ConfigType2/UnbindButton");
			StepUntil(() => Find("SceneTalbetoConfig/TwitterButton") != null && Dialog() == null);
			Player.Step(5);
			Assert.False(TalbetoController.hasBindedTwitter());
			Assert.Null(Find("SceneTalbetoConfig/ConfigType2"));

			Texture icon = Find("SceneTalbetoConfig/PlayerInfo/ThumbnailTex").GetComponent<UITexture>().mainTexture;
			Tap("SceneTalbetoConfig/PlayerInfo/ThumbnailTex");
			Tap("SceneTalbetoConfig/PickerDialog/FromLibraryButton", 3);
			Assert.Null(Find("SceneTalbetoConfig/PickerDialog"));
			Assert.Same(icon, Find("SceneTalbetoConfig/PlayerInfo/ThumbnailTex").GetComponent<UITexture>().mainTexture);
			Assert.False(Logged("message:asyncUpdateIcon"));
		}

		static readonly Color White = new Color(1f, 1f, 1f, 1f);
		static readonly Color Blue = new Color(0f, 0f, 1f, 1f);

		// A picture, white on its left half and blue on its right, chosen from the album as the profile icon.
		void PickIcon(int width, int height)
		{
			Texture2D picture = new Texture2D(width, height);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					picture.SetPixel(x, y, x < width / 2 ? White : Blue);
				}
			}
			string file = Path.Combine(DataPath, "picture.png");
			File.WriteAllBytes(file, picture.EncodeToPNG());
			Prime31.EtceteraAndroid.Pick(file);
			Tap("SceneTalbetoConfig/PlayerInfo/ThumbnailTex");
			Tap("SceneTalbetoConfig/PickerDialog/FromLibraryButton");
			StepUntil(() => Logged("message:asyncFetchIconForcibly_" + Me));
			Player.Step(2);
		}

		[Fact]
		public void APictureFromTheAlbumBecomesTheIconShrunkToFourHundredEightyOnItsShortSide()
		{
			SaveLives(5, 0);
			StartToTitle();
			ToAccountScreen();

			PickIcon(1920, 1440);
			Texture2D icon = (Texture2D)Find("SceneTalbetoConfig/PlayerInfo/ThumbnailTex").GetComponent<UITexture>().mainTexture;
			Assert.Equal(new[] { 640, 480 }, new[] { icon.width, icon.height });
			Assert.Equal(White, icon.GetPixelBilinear(0.25f, 0.5f));
			Assert.Equal(Blue, icon.GetPixelBilinear(0.75f, 0.5f));

			foreach (int[] size in new[] { new[] { 300, 300 }, new[] { 720, 400 } }) {
				Player.Log.Clear();
				PickIcon(size[0], size[1]);
				icon = (Texture2D)Find("SceneTalbetoConfig/PlayerInfo/ThumbnailTex").GetComponent<UITexture>().mainTexture;
				Assert.Equal(size, new[] { icon.width, icon.height });
			}
		}

		[Fact]
		public void TheLifeButtonShowsArrivedRequestsAndLivesAnswersEveryRequesterThenAddsTheLives()
		{
			SaveLives(2, 0);
			StartToTitle();
			ToAccountScreen();
			BindTwitter();
			Restart();
			StartToTitle();
			ToAccountScreen();

			Assert.NotNull(Find(ChariButton + "/ChariButtonNotifySprite"));
			Assert.Equal("LifeNum2", Sprite(ChariButton + "/ChariButtonDigit01Sprite"));
			Tap(ChariButton, 3);
			const string requests = "SceneTalbetoConfig/RequestRecieveDialog(Clone)";
			Assert.Equal(new[] { "みさき", "ゆうと" }, FriendNames(requests + "/FriendListRoot"));
			Tap(requests + "/BroadcastButton", 2);
			Assert.Equal(new[] { "30000002", "30000003" }, TalbetoForCharisoDX2.SentPresents.Select(p => p.toUserId));
			Assert.All(TalbetoForCharisoDX2.SentPresents, p => Assert.Equal("TalbetoLife", p.category));
			Assert.False(Find(requests + "/BroadcastButton").GetComponent<UIButton>().isEnabled);

			Tap(requests + "/ButtonClose", 12);
			Assert.Null(Find(requests));
			const string lives = "SceneTalbetoConfig/LifeRecieveDialog(Clone)";
			Assert.Equal(new[] { "たけし" }, FriendNames(lives + "/FriendListRoot"));
			Assert.True(Find(lives + "/FriendListRoot/FriendPresentListItem(Clone)/LifeButtonSprite").GetComponent<UIButton>().isEnabled);
			Player.Step(60);
			Assert.Equal(3, LifeManager.Life());
			Assert.Equal("LifeNum3", Sprite(ChariButton + "/ChariButtonDigit01Sprite"));
			Assert.Null(Find(ChariButton + "/ChariButtonNotifySprite"));
			Assert.Equal(3, Player.Log.Count(line => line.StartsWith("message:asyncReceivePresent_present")));

			Tap(lives + "/ButtonClose", 12);
			Assert.Null(Find(lives));
			Assert.False(AppManager.IsShowingDialog());
		}

		[Fact]
		public void BindingFromTheLifeButtonOpensTheFriendListThatSendsEachFriendOneLifeAndOneRequestADay()
		{
			const string list = "SceneTalbetoConfig/FriendPresentDialog(Clone)";
			SaveLives(5, 0);
			StartToTitle();
			ToAccountScreen();
			Tap(ChariButton, 3);
			Tap("SceneTalbetoConfig/ChariAnnounceDialog(Clone)/ButtonAskFriend", 12);
			Tap("SceneTalbetoConfig/FacebookBindDialog(Clone)/ButtonTwitter");
			StepUntil(() => Find(list) != null);
			Player.Step(3);
			Assert.True(TalbetoController.hasBindedTwitter());
			Assert.NotNull(Find("SceneTalbetoConfig/ConfigType2"));
			Assert.Null(Dialog());

			const string row = list + "/FriendListRoot/FriendPresentAndRequestListItem(Clone)";
			Assert.Equal(new[] { "たけし", "みさき", "ゆうと" }, FriendNames(list + "/FriendListRoot"));
			Tap(row + "/LifeButtonSprite", 2);
			Tap(row + "/LifeRequestSprite", 2);
			Tap(row + "/LifeButtonSprite", 2);
			Assert.Equal(new[] { "TalbetoLife", "TalbetoLifeRequest" }, TalbetoForCharisoDX2.SentPresents.Select(p => p.category));
			Assert.All(TalbetoForCharisoDX2.SentPresents, p => Assert.Equal(Takeshi, p.toUserId));
			Tap(list + "/ButtonClose", 12);

			Tap(ChariButton, 3);
			Assert.Equal(new[] { false, false, true, true, true, true }, Find(list + "/FriendListRoot").GetComponentsInChildren<UIButton>().Select(b => b.isEnabled));
			Tap(list + "/ButtonClose", 12);

			PlayerPrefs.SetInt("PRESENT_SENT_TalbetoLife_" + Takeshi, Today(1));
			PlayerPrefs.SetInt("PRESENT_SENT_TalbetoLifeRequest_" + Takeshi, Today(1));
			Tap(ChariButton, 3);
			Assert.All(Find(list + "/FriendListRoot").GetComponentsInChildren<UIButton>(), b => Assert.True(b.isEnabled));
		}

		[Fact]
		public void FriendBattleRanksThisAndLastWeekWithTheTopAndSelfRowsAndSendsFriendsALifeOnce()
		{
			TalbetoForCharisoDX2.RestoreSession();
			TalbetoForCharisoDX2.AddFriend(Taro, "Taro");
			TalbetoForCharisoDX2.AddFriend(Hana, "Hana");
			TalbetoForCharisoDX2.AddScore("friendbattle/", Me, 500);
			TalbetoForCharisoDX2.AddScore("friendbattle/", Taro, 300);
			TalbetoForCharisoDX2.EndTerm();
			TalbetoForCharisoDX2.AddScore("friendbattle/", Hana, 800);
			TalbetoForCharisoDX2.AddScore("friendbattle/", Me, 100);
			SaveLives(5, 0);
			StartToTitle();
			ToAccountScreen();
			Rename("Player");
			ToFriendBattleAsPlayer();

			Assert.Null(Find("SceneFriendBattle/FriendRanking/NoticeLabel"));
			Assert.Null(Find("SceneFriendBattle/FriendRanking/PreviousListRoot"));
			GameObject[] rows = Rows("CurrentListRoot");
			Assert.Equal(new[] { "Hana", "Player", "Taro" }, rows.Select(r => Child<UILabel>(r, "NameLabel").text));
			Assert.Equal(new[] { "800", "100", "0" }, rows.Select(r => Child<UILabel>(r, "ValueLabel").text));
			Assert.False(Child<UILabel>(rows[0], "RankLabel").gameObject.activeSelf);
			Assert.NotNull(Child<UISprite>(rows[0], "RankTextSprite"));
			Assert.Equal("2nd", Child<UILabel>(rows[1], "RankLabel").text);
			Assert.Equal(Color.yellow, Child<UILabel>(rows[1], "NameLabel").color);
			Assert.True(Child<UISprite>(rows[1], "SelfFrameSprite").gameObject.activeSelf);
			Assert.Equal(new[] { true, false, true }, rows.Select(r => Child<LifePresentButton>(r, "LifeButtonSprite") != null));
			Assert.Null(Child<UISprite>(rows[2], "RankTextSprite"));
			Assert.Equal("2 nd", Text("SceneFriendBattle/RankingInfo/RankLabel"));
			Assert.Equal("100", Text("SceneFriendBattle/RankingInfo/ScoreLabel"));
			Assert.StartsWith("～ " + TalbetoForCharisoDX2.TermEnd.ToString("yyyy/MM/dd HH:mm:ss"), Text("SceneFriendBattle/RankingInfo/TimeLimitLabel"));

			Tap("SceneFriendBattle/TermChangeButtonSprite");
			Assert.True(Logged("play SE_CURSOR"));
			Assert.Equal("ButtonRankingLastWeek", Sprite("SceneFriendBattle/TermChangeButtonSprite"));
			Assert.Null(Find("SceneFriendBattle/FriendRanking/CurrentListRoot"));
			rows = Rows("PreviousListRoot");
			Assert.Equal(new[] { "Player", "Taro", "Hana" }, rows.Select(r => Child<UILabel>(r, "NameLabel").text));
			Assert.Equal(Color.yellow, Child<UISprite>(rows[0], "RankTextSprite").color);
			Assert.False(Child<UISprite>(rows[0], "SelfFrameSprite").gameObject.activeSelf);
			Assert.Equal("2nd", Child<UILabel>(rows[1], "RankLabel").text);
			Assert.Equal("1 st", Text("SceneFriendBattle/RankingInfo/RankLabel"));
			Assert.Equal("500", Text("SceneFriendBattle/RankingInfo/ScoreLabel"));
			Assert.Equal("このランキングは終了しました", Text("SceneFriendBattle/RankingInfo/TimeLimitLabel"));

			Tap(Helper.FindChild(rows[1], "LifeButtonSprite"), 3);
			Assert.Equal(new[] { Taro }, TalbetoForCharisoDX2.SentPresents.Select(p => p.toUserId));
			Tap("SceneFriendBattle/TermChangeButtonSprite");
			rows = Rows("CurrentListRoot");
			Assert.Equal(new[] { true, false }, new[] { rows[0], rows[2] }.Select(r => Child<UIButton>(r, "LifeButtonSprite").isEnabled));
		}

		[Fact]
		public void FriendsWorldTourProgressBuildsTheirIconsPerStageAndPerCourse()
		{
			TalbetoForCharisoDX2.RestoreSession();
			TalbetoForCharisoDX2.AddFriend(Taro, "Taro");
			TalbetoForCharisoDX2.AddFriend(Hana, "Hana");
			TalbetoForCharisoDX2.AddFriend("20000003", "Jiro");
			TalbetoForCharisoDX2.AddScore("worldtour/", Taro, 32);
			TalbetoForCharisoDX2.AddScore("worldtour/", Hana, 35);
			TalbetoForCharisoDX2.AddScore("worldtour/", Me, 41);
			SaveLives(5, 0);
			StartToTitle();

			Dictionary<int, FriendProgressIconList> stages = FriendProgressIcon.CreateListForStage(AppTalbetoManager.FriendsProgress);
			Assert.Equal(new[] { 3 }, stages.Keys);
			Assert.Equal(new[] { Hana, Taro }, stages[3].List.Select(icon => icon.Ranking.friend.talbetoId));
			Dictionary<int, FriendProgressIconList> courses = FriendProgressIcon.CreateListForCourse(3, AppTalbetoManager.FriendsProgress);
			Assert.Equal(new[] { 5, 2 }, courses.Keys);
			Assert.Equal(Taro, courses[2].List.Single().Ranking.friend.talbetoId);
			Assert.Equal(2, courses[2].List[0].Course);
			Player.Step(3);
			Assert.All(stages[3].List.Concat(courses[5].List), icon => Assert.NotNull(icon.GetComponent<UITexture>().mainTexture));
			Assert.Empty(FriendProgressIcon.CreateListForCourse(4, AppTalbetoManager.FriendsProgress));
		}

		[Fact]
		public void UsingALifeSetsTheFullRecoveryNotificationOnlyWhileTheSwitchIsOn()
		{
			const string sw = "AppManager/ConfigButton/02_NotificationButton";
			SaveLives(3, 4);
			StartToTitle();
			Tap(sw);
			Assert.Equal("ButtonSetting_PushNotificationOff", Sprite(sw));
			ToFriendBattleAsPlayer();
			Tap("SceneFriendBattle/PlayButton", 40);
			Assert.Equal(2, LifeManager.Life());
			Assert.Empty(TalbetoForCharisoDX2.LocalNotifications);

			Restart();
			StartToTitle();
			Tap(sw);
			Assert.Equal("ButtonSetting_PushNotificationOn", Sprite(sw));
			LocalNotification full = TalbetoForCharisoDX2.LocalNotifications.Single();
			Assert.Equal("チャリが全回復しました！", full.message);
			DateTime at = DateTime.ParseExact(full.date, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			Assert.InRange(at - DateTime.Now, TimeSpan.FromMinutes(26) - TimeSpan.FromSeconds(5), TimeSpan.FromMinutes(26));

			Tap(sw);
			Assert.Empty(TalbetoForCharisoDX2.LocalNotifications);
		}

		[Fact]
		public void PushNotificationsOfAPresentAndANewRankingReachTheLifeButtonAndTheFriendBattleScreen()
		{
			TalbetoForCharisoDX2.RestoreSession();
			TalbetoForCharisoDX2.AddFriend(Taro, "Taro");
			TalbetoForCharisoDX2.AddScore("friendbattle/", Me, 100);
			SaveLives(5, 0);
			StartToTitle();
			ToFriendBattleAsPlayer();
			Assert.Equal("1 st", Text("SceneFriendBattle/RankingInfo/RankLabel"));
			Assert.Null(Find(ChariButton + "/ChariButtonNotifySprite"));

			TalbetoForCharisoDX2.AddPresent("TalbetoLife", "1", Taro);
			TalbetoForCharisoDX2.Notify("present", "TalbetoLife", "", Taro, "チャリが届きました！");
			Player.Step(3);
			Assert.Equal("LifeNoticeChari", Sprite(ChariButton + "/ChariButtonNotifySprite"));

			TalbetoForCharisoDX2.AddScore("friendbattle/", Taro, 300);
			TalbetoForCharisoDX2.Notify("newRanking", "", "friendbattle/", Taro, "ランキングが更新されました！");
			Player.Step(3);
			Assert.Equal("2 nd", Text("SceneFriendBattle/RankingInfo/RankLabel"));
		}

		[Fact]
		public void LivesComeBackOneEveryTenMinutesAcrossRestartsUpToTheMaximumAndTheClockRestartsWhenAFullStockIsUsed()
		{
			SaveLives(2, 25);
			StartToTitle();
			Assert.Equal(4, LifeManager.Life());
			Assert.InRange(Rest(LifeManager.GetLifeIncrementalRestTimeString()), TimeSpan.FromSeconds(290), TimeSpan.FromSeconds(300));

			Wait(100);
			Restart();
			StartToTitle();
			Assert.Equal(5, LifeManager.Life());
			Assert.Equal("FULL", LifeManager.GetLifeIncrementalRestTimeString());
			ToFriendBattleAsPlayer();
			Tap("SceneFriendBattle/PlayButton", 40);
			Assert.Equal(4, LifeManager.Life());
			Assert.InRange(Rest(LifeManager.GetLifeIncrementalRestTimeString()), TimeSpan.FromSeconds(590), TimeSpan.FromSeconds(600));

			Wait(9);
			Restart();
			StartToTitle();
			ToFriendBattleAsPlayer();
			Assert.InRange(Rest(Text(ChariButton + "/ChariButtonLabel")), TimeSpan.FromSeconds(50), TimeSpan.FromSeconds(60));
			Tap("SceneFriendBattle/PlayButton", 40);
			Assert.Equal(3, LifeManager.Life());
			Assert.InRange(Rest(LifeManager.GetLifeIncrementalRestTimeString()), TimeSpan.FromSeconds(50), TimeSpan.FromSeconds(60));
		}

		[Fact]
		public void TheDailyPresentGivesFiveLivesAboveTheMaximumOncePerDay()
		{
			StartToTitle();
			Assert.StartsWith("【今日のログインボーナス】", DialogMessage());
			Assert.Equal(10, LifeManager.Life());
			TapDialog("ButtonPositive");
			ToAccountScreen();
			Assert.Equal("LifeNum5", Sprite(ChariButton + "/ChariButtonDigit01Sprite"));
			Assert.Equal("FULL", Text(ChariButton + "/ChariButtonLabel"));

			Restart();
			StartToTitle();
			Assert.DoesNotContain("ログインボーナス", DialogMessage() ?? "");
			Assert.Equal(10, LifeManager.Life());

			PlayerPrefs.SetInt("LIFE_BONUS_DATE", Today(1));
			Restart();
			StartToTitle();
			Assert.StartsWith("【今日のログインボーナス】", DialogMessage());
			Assert.Equal(15, LifeManager.Life());
		}

		[Fact]
		public void TwitterBindingThatCannotReachOrIsRefusedByTheServerShowsTheErrorAndLeavesTheAccountUnbound()
		{
			SaveLives(5, 0);
			StartToTitle();
			ToAccountScreen();
			TalbetoForCharisoDX2.FailNext("asyncBindTwitterAccount", "ALERT/NetworkFlightMode");
			Tap("SceneTalbetoConfig/TwitterButton", 3);
			Assert.Equal("エラーが発生しました。\n機内モードの設定をご確認の上、\n再度おためしください。", DialogMessage());
			Assert.Single(UnityEngine.Object.FindObjectsOfType<CommonDialog>());
			Assert.Null(Find("AppManager/TalbetoLoadingCover"));
			TapDialog("ButtonClose");

			Restart();
			StartToTitle();
			ToAccountScreen();
			Tap(ChariButton, 3);
			Tap("SceneTalbetoConfig/ChariAnnounceDialog(Clone)/ButtonAskFriend", 12);
			TalbetoForCharisoDX2.FailNext("asyncBindTwitterAccount", "ERROR_asyncBindTwitterAccount/Timeout");
			Tap("SceneTalbetoConfig/FacebookBindDialog(Clone)/ButtonTwitter", 12);
			Assert.Equal("エラーが発生しました。\n通信環境の良い場所で再度おためしください。", DialogMessage());
			Assert.Single(UnityEngine.Object.FindObjectsOfType<CommonDialog>());
			Assert.Null(Find("SceneTalbetoConfig/FacebookBindDialog(Clone)"));
			TapDialog("ButtonClose");
			Assert.False(AppManager.IsShowingDialog());
			Assert.False(TalbetoController.hasBindedTwitter());
			Assert.NotNull(Find("SceneTalbetoConfig/TwitterButton"));
		}

		[Fact]
		public void NameInputDialogRefusesAnNgWordOrAnEmptyNameAndSendsAGoodOne()
		{
			const string dialog = "SceneTalbetoConfig/NameInputDialog";
			SaveLives(5, 0);
			StartToTitle();
			ToAccountScreen();

			foreach (string name in new[] { "ﾁﾝｺ王", "ＦＵＣＫ", "" }) {
				TypeInto(dialog + "/NameInput", name);
				Tap(dialog + "/ButtonConfirm");
				Assert.True(Logged("play SE_ERROR"), name);
				Player.Log.Clear();
			}
			Assert.False(Logged("message:asyncUpdateDisplayName"));

			TypeInto(dialog + "/NameInput", "はなこ");
			Tap(dialog + "/ButtonConfirm", 3);
			Assert.True(Logged("play SE_KETTEI"));
			Assert.Equal("はなこ", DataManager.SaveData.UserName);

			Find(dialog + "/NameInput").GetComponent<UIInput>().value = "たろう";
			Tap(dialog + "/ButtonConfirm", 3);
			Assert.True(Logged("message:asyncUpdateDisplayName"));
			Assert.Equal("たろう", DataManager.SaveData.UserName);
		}

		[Fact]
		public void FriendBattleOfflineShowsTheNoRankingNoticeInBothTerms()
		{
			TalbetoForCharisoDX2.RestoreSession();
			TalbetoForCharisoDX2.AddFriend(Taro, "Taro");
			TalbetoForCharisoDX2.AddScore("friendbattle/", Taro, 300);
			SaveLives(5, 0);
			StartToTitle();
			Player.Reachability = NetworkReachability.NotReachable;
			ToFriendBattleAsPlayer();

			Assert.NotNull(Find("SceneFriendBattle/FriendRanking/NoticeLabel"));
			Assert.Empty(Rows("CurrentListRoot"));
			Tap("SceneFriendBattle/TermChangeButtonSprite");
			Assert.NotNull(Find("SceneFriendBattle/FriendRanking/NoticeLabel"));
			Assert.Empty(Rows("PreviousListRoot"));
		}
	}
}
