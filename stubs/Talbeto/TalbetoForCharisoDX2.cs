// Stand-in for the Talbeto Android SDK's Java class com.talbeto.unity.TalbetoForCharisoDX2, as TalbetoController calls it through AndroidJavaClass.
using System.Collections.Generic;
using System.Globalization;

namespace StandIn.Talbeto {

	// The Java side: the static methods TalbetoController calls, named as in Java.
	// Every async* call answers on the next frame with UnitySendMessage(ObjectName, "RecieveTalbetoMessage", message).
	// The get*/check* calls read what the last matching fetch brought back, as the SDK's caches do.
	[StandIn.JavaClass("com.talbeto.unity.TalbetoForCharisoDX2")]
	public static partial class TalbetoForCharisoDX2 {

		private const string DATE_FORMAT = "yyyy/MM/dd HH:mm:ss";

		/* setup */

		public static void initialize(object activity, string senderId, string credential) {
			initialized = true;
		}

		public static bool hasInitialized() {
			return initialized;
		}

		public static void setLocalNotification(string message, string date) {
			localNotifications.Add(new LocalNotification(message, date));
			UnityEngine.Debug.Log("Talbeto local notification " + date + ": " + message);
		}

		public static void clearLocalNotification() {
			localNotifications.Clear();
			UnityEngine.Debug.Log("Talbeto local notifications cleared");
		}

		public static NotificationParameters getNotificationParameters() {
			return notificationParameters;
		}

		/* account */

		public static string getMyTalbetoId() {
			return registered ? account.talbetoId : null;
		}

		public static bool isLoggedinMember() {
			return loggedIn;
		}

		public static bool hasRegistered() {
			return registered;
		}

		public static bool hasBindedFacebook() {
			return registered && facebookBinded;
		}

		public static bool hasBindedTwitter() {
			return registered && twitterBinded;
		}

		public static bool isFacebookSessionActive() {
			return loggedIn && facebookBinded;
		}

		public static bool isTwitterSessionActive() {
			return loggedIn && twitterBinded;
		}

		public static void asyncAutoLogin() {
			string method = "asyncAutoLogin";
			if(!Begin(method, false)) return;

			Register();
			loggedIn = true;
			Send(method);
		}

		public static void asyncRegisterInviteCode(string code) {
			string method = "asyncRegisterInviteCode";
			if(!Begin(method, true)) return;

			if(string.IsNullOrEmpty(code) || code == inviteCode) {
				Send(Error(method, "InvalidInviteCode"));
				return;
			}
			Send(method);
		}

		public static void asyncBindFacebookAccount() {
			string method = "asyncBindFacebookAccount";
			if(!Begin(method, true)) return;

			facebookBinded = true;
			Send(method);
		}

		public static void asyncUnbindFacebookAccount() {
			string method = "asyncUnbindFacebookAccount";
			if(!Begin(method, true)) return;

			facebookBinded = false;
			Send(method);
		}

		public static void asyncBindTwitterAccount() {
			string method = "asyncBindTwitterAccount";
			if(!Begin(method, true)) return;

			twitterBinded = true;
			BefriendPlayers();
			Send(method);
		}

		public static void asyncUnbindTwitterAccount() {
			string method = "asyncUnbindTwitterAccount";
			if(!Begin(method, true)) return;

			twitterBinded = false;
			Send(method);
		}

		/* friends */

		// There is no social graph here: the friends are the data file's players once Twitter is bound, and the ones the host added.
		public static void asyncUpdateGraphDiff() {
			string method = "asyncUpdateGraphDiff";
			if(!Begin(method, true)) return;

			Send(method);
		}

		public static void asyncUpdateGraphDiffWithFacebook() {
			string method = "asyncUpdateGraphDiffWithFacebook";
			if(!Begin(method, true)) return;

			if(!facebookBinded) {
				Send(Error(method, "NotBindedFacebook"));
				return;
			}
			Send(method);
		}

		public static bool checkFriendsListEmpty() {
			return fetchedFriends.Count == 0;
		}

		// The account itself comes first, then its friends (the game skips its own row).
		public static JavaList getFriendsList() {
			return new JavaList(fetchedFriends);
		}

		public static void asyncFetchFriends() {
			string method = "asyncFetchFriends";
			if(!Begin(method, true)) return;

			fetchedFriends.Clear();
			fetchedFriends.Add(account.ToFriend(null));
			foreach(User friend in friends) {
				fetchedFriends.Add(friend.ToFriend(null));
			}
			Send(method);
		}

		/* ranking */

		// A stage keeps each player's best score of the term (and of all time).
		public static void asyncSendScoreWithStage(int score, string stageId, string option) {
			string method = "asyncSendScoreWithStage";
			if(!Begin(method, true)) return;

			if(string.IsNullOrEmpty(stageId)) {
				Send(Error(method, "InvalidStage"));
				return;
			}
			PutScore(stageId, account.talbetoId, score, option);
			Send(method + "_" + stageId + "_" + TimeLimit());
		}

		public static void asyncFetchRankingCurrentWithStage(string stageId) {
			string method = "asyncFetchRankingCurrentWithStage";
			if(!Begin(method, true)) return;

			fetchedCurrentRankings[Key(stageId)] = BuildRanking(ScoresOf(currentScores, stageId));
			Send(method + "_" + stageId + "_" + TimeLimit());
		}

		public static void asyncFetchRankingPreviousWithStage(string stageId) {
			string method = "asyncFetchRankingPreviousWithStage";
			if(!Begin(method, true)) return;

			fetchedPreviousRankings[Key(stageId)] = BuildRanking(ScoresOf(previousScores, stageId));
			Send(method + "_" + stageId);
		}

		public static void asyncFetchRankingStage(string stageId) {
			string method = "asyncFetchRankingStage";
			if(!Begin(method, true)) return;

			fetchedStageRankings[Key(stageId)] = BuildRanking(ScoresOf(allTimeScores, stageId));
			Send(method + "_" + stageId);
		}

		public static JavaList getRankingCurrentWithStage(string stageId) {
			return Fetched(fetchedCurrentRankings, stageId);
		}

		public static JavaList getRankingPreviousWithStage(string stageId) {
			return Fetched(fetchedPreviousRankings, stageId);
		}

		public static JavaList getRankingStage(string stageId) {
			return Fetched(fetchedStageRankings, stageId);
		}

		/* icons and names */

		// The payload is the display name itself (SceneTalbetoConfig stores it as the player's name).
		public static void asyncFetchDisplayName(string talbetoId) {
			string method = "asyncFetchDisplayName";
			if(!Begin(method, true)) return;

			User user = FindUser(talbetoId);
			if(user == null) {
				Send(Error(method, "UserNotFound"));
				return;
			}
			Send(method + "_" + user.displayName);
		}

		public static void asyncFetchIcon(string talbetoId) {
			FetchIcon("asyncFetchIcon", talbetoId);
		}

		public static void asyncFetchIconForcibly(string talbetoId) {
			FetchIcon("asyncFetchIconForcibly", talbetoId);
		}

		public static bool checkIcon(string talbetoId) {
			return talbetoId != null && fetchedIcons.ContainsKey(talbetoId);
		}

		public static byte[] getIcon(string talbetoId) {
			byte[] png;
			if(talbetoId != null && fetchedIcons.TryGetValue(talbetoId, out png)) return png;
			return null;
		}

		public static void asyncUpdateDisplayName(string displayName) {
			string method = "asyncUpdateDisplayName";
			if(!Begin(method, true)) return;

			if(string.IsNullOrEmpty(displayName)) {
				Send(Error(method, "InvalidDisplayName"));
				return;
			}
			account.displayName = displayName;
			Send(method);
		}

		public static void asyncUpdateIcon(byte[] png) {
			string method = "asyncUpdateIcon";
			if(!Begin(method, true)) return;

			if(png == null || png.Length == 0) {
				Send(Error(method, "InvalidImage"));
				return;
			}
			account.icon = (byte[])png.Clone();
			fetchedIcons.Remove(account.talbetoId);
			Send(method);
		}

		/* banners (no login needed) */

		public static void asyncFetchRelatedItems() {
			string method = "asyncFetchRelatedItems";
			if(!Begin(method, false)) return;

			fetchedRelatedItems.Clear();
			fetchedRelatedItems.AddRange(relatedItems);
			Send(method);
		}

		public static bool checkRelatedItemListEmpty() {
			return fetchedRelatedItems.Count == 0;
		}

		public static JavaList getRelatedItem() {
			return new JavaList(fetchedRelatedItems);
		}

		public static string getDateStringFromDate(Date date) {
			if(date == null) return string.Empty;
			return date.value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		}

		// No friend uses a promoted app here (see RelatedItem).
		public static int getRelatedItemFriendsSize(int index) {
			return 0;
		}

		public static void asyncFetchBanner(string url) {
			string method = "asyncFetchBanner";
			if(!Begin(method, false)) return;

			byte[] png = url == null ? null : FindBanner(url);
			if(png == null) {
				Send(Error(method, "BannerNotFound"));
				return;
			}
			fetchedBanners[url] = png;
			Send(method + "_" + url);
		}

		public static bool checkBanner(string url) {
			return url != null && fetchedBanners.ContainsKey(url);
		}

		public static byte[] getBanner(string url) {
			byte[] png;
			if(url != null && fetchedBanners.TryGetValue(url, out png)) return png;
			return null;
		}

		/* presents */

		// A present to this account itself arrives in its present list; any other is just sent.
		public static void asyncSendPresent(string toUserId, string category, string content, string template) {
			string method = "asyncSendPresent";
			if(!Begin(method, true)) return;

			if(string.IsNullOrEmpty(toUserId) || string.IsNullOrEmpty(category)) {
				Send(Error(method, "InvalidParameter"));
				return;
			}
			if(toUserId == account.talbetoId) {
				AddPresentFrom(account, category, content);
			}else {
				sentPresents.Add(new SentPresent(toUserId, category));
			}
			Send(method + "_" + category + "_" + toUserId);
		}

		public static JavaList getPresentList() {
			return new JavaList(fetchedPresents);
		}

		public static void asyncFetchPresents() {
			string method = "asyncFetchPresents";
			if(!Begin(method, true)) return;

			fetchedPresents.Clear();
			fetchedPresents.AddRange(presents);
			Send(method);
		}

		public static void asyncReceivePresent(string presentId) {
			string method = "asyncReceivePresent";
			if(!Begin(method, true)) return;

			Present present = presents.Find(p => p.getId() == presentId);
			if(present == null) {
				Send(Error(method, "PresentNotFound"));
				return;
			}
			presents.Remove(present);
			fetchedPresents.Remove(present);
			Send(method + "_" + presentId);
		}

		/* game */

		public static void startPlay() {
			playScore = 0;
		}

		public static int getScore() {
			return playScore;
		}

		public static void setScore(int score) {
			playScore = score;
		}

		/* helpers */

		// Answers a failure or an error instead, and returns false, when the call cannot go on.
		private static bool Begin(string method, bool needsLogin) {
			string failure = TakeFailure(method);
			if(failure != null) {
				Send(failure);
				return false;
			}
			if(!initialized) {
				Send(Error(method, "NotInitialized"));
				return false;
			}
			if(needsLogin && !loggedIn) {
				Send(Error(method, "NotLoggedIn"));
				return false;
			}
			return true;
		}

		private static string Error(string method, string detail) {
			return "ERROR_" + method + "/" + detail;
		}

		private static void Send(string message) {
			Player.UnitySendMessage(ObjectName, "RecieveTalbetoMessage", message);
		}

		private static void FetchIcon(string method, string talbetoId) {
			if(!Begin(method, true)) return;

			User user = FindUser(talbetoId);
			if(user == null) {
				Send(Error(method, "UserNotFound"));
				return;
			}
			fetchedIcons[talbetoId] = user.icon ?? DEFAULT_ICON;
			Send(method + "_" + talbetoId);
		}

		private static string TimeLimit() {
			return termEnd.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
		}

		private static string Key(string stageId) {
			return stageId ?? string.Empty;
		}

		private static JavaList Fetched(Dictionary<string, List<object>> fetched, string stageId) {
			List<object> rows;
			if(fetched.TryGetValue(Key(stageId), out rows)) return new JavaList(rows);
			return new JavaList();
		}

		private static Dictionary<string, Score> ScoresOf(Dictionary<string, Dictionary<string, Score>> table, string stageId) {
			Dictionary<string, Score> scores;
			if(table.TryGetValue(Key(stageId), out scores)) return scores;
			return new Dictionary<string, Score>();
		}

		// The account and its friends: the ones with a score ranked by it, best first (equal scores share a rank),
		// then the others with rank 0 and score 0.
		private static List<object> BuildRanking(Dictionary<string, Score> scores) {
			List<User> players = new List<User>();
			players.Add(account);
			players.AddRange(friends);

			List<User> ranked = players.FindAll(p => scores.ContainsKey(p.talbetoId));
			List<User> unranked = players.FindAll(p => !scores.ContainsKey(p.talbetoId));
			List<User> ordered = new List<User>(ranked);
			ordered.Sort((a, b) => {
				int byScore = scores[b.talbetoId].score.CompareTo(scores[a.talbetoId].score);
				return byScore != 0 ? byScore : ranked.IndexOf(a).CompareTo(ranked.IndexOf(b));
			});

			List<object> rows = new List<object>();
			foreach(User player in ordered) {
				Score entry = scores[player.talbetoId];
				int rank = 1;
				foreach(User other in ordered) {
					if(scores[other.talbetoId].score > entry.score) rank++;
				}
				bool self = player == account;
				rows.Add(new Ranking(player.ToFriend(entry.option), rank, entry.score, self, !self));
			}
			foreach(User player in unranked) {
				bool self = player == account;
				rows.Add(new Ranking(player.ToFriend(string.Empty), 0, 0, self, !self));
			}
			return rows;
		}
	}
}
