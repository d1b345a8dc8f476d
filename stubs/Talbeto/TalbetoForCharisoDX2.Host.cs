// Stand-in for the Talbeto server behind the SDK: its in-memory state, which starts from the server folder's data file
// talbeto/server.json, and the host's (tests') calls that set it up or read it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;

namespace StandIn.Talbeto {

	public static partial class TalbetoForCharisoDX2 {

		public const string NEW_ACCOUNT_ID = "10000001";

		// The server's data file, under the server folder (Player.ServerRoot).
		private const string DataFile = "talbeto/server.json";

		// The GameObject carrying TalbetoController (AppManager names it after its prefab), that every answer is sent to.
		private const string ObjectName = "TalbetoController";

		// The icon of a user who never set one: a 1x1 white PNG.
		private static readonly byte[] DEFAULT_ICON = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=");

		/* the account */
		private static bool initialized;
		private static bool registered;
		private static bool loggedIn;
		private static bool facebookBinded;
		private static bool twitterBinded;
		private static User account;
		private static string inviteCode;
		private static int playScore;

		/* the server */
		// the other players of the data file: the account's friends once it is bound to Twitter
		private static readonly List<User> players = new List<User>();
		private static readonly List<User> friends = new List<User>();
		private static readonly List<Present> presents = new List<Present>();
		private static int presentCount;
		private static readonly List<RelatedItem> relatedItems = new List<RelatedItem>();
		private static readonly Dictionary<string, byte[]> banners = new Dictionary<string, byte[]>();
		private static readonly Dictionary<string, Dictionary<string, Score>> currentScores = new Dictionary<string, Dictionary<string, Score>>();
		private static readonly Dictionary<string, Dictionary<string, Score>> previousScores = new Dictionary<string, Dictionary<string, Score>>();
		private static readonly Dictionary<string, Dictionary<string, Score>> allTimeScores = new Dictionary<string, Dictionary<string, Score>>();
		private static DateTime termEnd;
		private static readonly List<SentPresent> sentPresents = new List<SentPresent>();

		/* the device: what the last fetches brought back, notifications */
		private static readonly List<Friend> fetchedFriends = new List<Friend>();
		private static readonly List<Present> fetchedPresents = new List<Present>();
		private static readonly List<RelatedItem> fetchedRelatedItems = new List<RelatedItem>();
		private static readonly Dictionary<string, byte[]> fetchedBanners = new Dictionary<string, byte[]>();
		private static readonly Dictionary<string, byte[]> fetchedIcons = new Dictionary<string, byte[]>();
		private static readonly Dictionary<string, List<object>> fetchedCurrentRankings = new Dictionary<string, List<object>>();
		private static readonly Dictionary<string, List<object>> fetchedPreviousRankings = new Dictionary<string, List<object>>();
		private static readonly Dictionary<string, List<object>> fetchedStageRankings = new Dictionary<string, List<object>>();
		private static readonly List<LocalNotification> localNotifications = new List<LocalNotification>();
		private static NotificationParameters notificationParameters;

		private static readonly List<KeyValuePair<string, string>> failures = new List<KeyValuePair<string, string>>();

		static TalbetoForCharisoDX2() {
			Reset();
		}

		/* host calls */

		// Clears everything: not initialized, no account, no friends, presents, items, banners, scores or notifications;
		// then the other players, their scores and presents, and the related items of the data file are there.
		public static void Reset() {
			initialized = false;
			registered = false;
			loggedIn = false;
			facebookBinded = false;
			twitterBinded = false;
			account = null;
			inviteCode = null;
			playScore = 0;

			players.Clear();
			friends.Clear();
			presents.Clear();
			presentCount = 0;
			relatedItems.Clear();
			banners.Clear();
			currentScores.Clear();
			previousScores.Clear();
			allTimeScores.Clear();
			termEnd = NextMonday(DateTime.Now);
			sentPresents.Clear();

			fetchedFriends.Clear();
			fetchedPresents.Clear();
			fetchedRelatedItems.Clear();
			fetchedBanners.Clear();
			fetchedIcons.Clear();
			fetchedCurrentRankings.Clear();
			fetchedPreviousRankings.Clear();
			fetchedStageRankings.Clear();
			localNotifications.Clear();
			notificationParameters = new NotificationParameters();

			failures.Clear();

			Load(Path.Combine(Player.ServerRoot, DataFile));
		}

		// The device already holds a session, as on a later start: registered and logged in.
		public static void RestoreSession() {
			Register();
			loggedIn = true;
		}

		// The next call of that async method (e.g. "asyncBindTwitterAccount") answers with this message (e.g.
		// "ALERT/NetworkFlightMode", "ERROR_asyncBindTwitterAccount/Timeout") and does nothing else. Each one fails one call.
		public static void FailNext(string method, string message) {
			failures.Add(new KeyValuePair<string, string>(method, message));
		}

		// A friend of the account, who uses the app.
		public static void AddFriend(string talbetoId, string displayName) {
			friends.Add(new User(talbetoId, displayName));
		}

		// A present waiting for the account, from a friend (or from the account itself); returns its id.
		public static string AddPresent(string category, string content, string fromTalbetoId) {
			return AddPresentFrom(FindUser(fromTalbetoId), category, content);
		}

		// A promotion item; sizeType 2 = large, 3 = small; position 0 = the one shown first. It is not new and shows for 30 days.
		public static void AddRelatedItem(string url, int sizeType, string bannerUrlPortrait, string bannerUrlLandscape, int position) {
			DateTime now = DateTime.Now;
			relatedItems.Add(new RelatedItem(url, sizeType, bannerUrlPortrait, bannerUrlLandscape, position, now, now.AddDays(30)));
		}

		// The banner image at that URL, instead of the file that its path names in the server folder.
		public static void SetBanner(string url, byte[] png) {
			banners[url] = png;
		}

		// A score of a friend (or of the account) in the current term of a stage, kept if it is the player's best.
		public static void AddScore(string stageId, string talbetoId, int score) {
			PutScore(stageId, talbetoId, score, string.Empty);
		}

		// The ranking term ends: every stage's current scores become the previous term's, the next term runs a week.
		public static void EndTerm() {
			previousScores.Clear();
			foreach(KeyValuePair<string, Dictionary<string, Score>> stage in currentScores) {
				previousScores[stage.Key] = stage.Value;
			}
			currentScores.Clear();
			termEnd = termEnd.AddDays(7);
		}

		// When the current term ends (sent as the timeLimit of the ranking messages).
		public static DateTime TermEnd {
			get { return termEnd; }
		}

		// A push notification reaches the device: sets the notification parameters and sends "receiveNotification".
		public static void Notify(string category, string present, string stage, string userId, string message) {
			notificationParameters = new NotificationParameters();
			notificationParameters.Set("category", category);
			notificationParameters.Set("present", present);
			notificationParameters.Set("stage", stage);
			notificationParameters.Set("userId", userId);
			notificationParameters.Set("message", message);
			Send("receiveNotification");
		}

		// The local notifications set and not cleared.
		public static IList<LocalNotification> LocalNotifications {
			get { return new ReadOnlyCollection<LocalNotification>(localNotifications); }
		}

		// The presents sent to someone other than the account.
		public static IList<SentPresent> SentPresents {
			get { return new ReadOnlyCollection<SentPresent>(sentPresents); }
		}

		/* state */

		private static DateTime NextMonday(DateTime now) {
			DateTime day = now.Date.AddDays(1);
			while(day.DayOfWeek != DayOfWeek.Monday) {
				day = day.AddDays(1);
			}
			return day;
		}

		// A new account (once): its id, no display name, the default icon, an invite code.
		private static void Register() {
			if(registered) return;
			registered = true;
			account = new User(NEW_ACCOUNT_ID, string.Empty);
			inviteCode = "CX" + NEW_ACCOUNT_ID;
		}

		private static string TakeFailure(string method) {
			for(int i = 0; i < failures.Count; i++) {
				if(failures[i].Key == method) {
					string message = failures[i].Value;
					failures.RemoveAt(i);
					return message;
				}
			}
			return null;
		}

		// The players of the data file (no file, no players), with their scores of this and last week per stage id and the
		// presents they have sent the account; the related items.
		private static void Load(string path) {
			if(!File.Exists(path)) return;
			ServerData data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
			foreach(PlayerData player in data.players) {
				User user = new User(player.id, player.name);
				if(player.icon != null) user.icon = File.ReadAllBytes(Path.Combine(Player.ServerRoot, player.icon));
				players.Add(user);
				foreach(KeyValuePair<string, int> score in player.scores) {
					PutScore(score.Key, player.id, score.Value, string.Empty);
				}
				foreach(KeyValuePair<string, int> score in player.lastWeekScores) {
					PutBest(previousScores, score.Key, player.id, score.Value, string.Empty);
				}
				user.waitingPresents = player.presents;
			}
			foreach(ItemData item in data.relatedItems) {
				AddRelatedItem(item.url, item.sizeType, item.bannerUrlPortrait, item.bannerUrlLandscape, item.position);
			}
		}

		// Binding Twitter: the players become the account's friends (its SNS friends who play the game), and the presents
		// they have sent it are delivered.
		private static void BefriendPlayers() {
			foreach(User player in players) {
				if(friends.Contains(player)) continue;
				friends.Add(player);
				foreach(string category in player.waitingPresents) {
					AddPresentFrom(player, category, "1");
				}
			}
		}

		private static User FindUser(string talbetoId) {
			if(talbetoId == null) return null;
			if(registered && talbetoId == account.talbetoId) return account;
			return friends.Find(f => f.talbetoId == talbetoId) ?? players.Find(p => p.talbetoId == talbetoId);
		}

		// The banner image at that URL: the one the host set, else the file its path names in the server folder, or null.
		private static byte[] FindBanner(string url) {
			byte[] png;
			if(banners.TryGetValue(url, out png)) return png;
			string path = Path.Combine(Player.ServerRoot, new Uri(url).AbsolutePath.TrimStart('/'));
			return File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		private static string AddPresentFrom(User from, string category, string content) {
			presentCount++;
			string id = "present" + presentCount;
			presents.Add(new Present(id, category, content, from.ToFriend(null)));
			return id;
		}

		private static void PutScore(string stageId, string talbetoId, int score, string option) {
			PutBest(currentScores, stageId, talbetoId, score, option);
			PutBest(allTimeScores, stageId, talbetoId, score, option);
		}

		private static void PutBest(Dictionary<string, Dictionary<string, Score>> table, string stageId, string talbetoId, int score, string option) {
			Dictionary<string, Score> scores;
			if(!table.TryGetValue(Key(stageId), out scores)) {
				scores = new Dictionary<string, Score>();
				table[Key(stageId)] = scores;
			}
			Score old;
			if(scores.TryGetValue(talbetoId, out old) && old.score >= score) return;
			scores[talbetoId] = new Score(score, option ?? string.Empty);
		}

		private class User {

			public readonly string talbetoId;
			public string displayName;
			public byte[] icon;
			// the categories of the presents a player has sent the account, delivered once they are friends
			public string[] waitingPresents;

			public User(string talbetoId, string displayName) {
				this.talbetoId = talbetoId;
				this.displayName = displayName;
			}

			public Friend ToFriend(string option) {
				return new Friend(talbetoId, displayName ?? string.Empty, option);
			}
		}

		// the data file
		private class ServerData {
			public PlayerData[] players;
			public ItemData[] relatedItems;
		}

		private class PlayerData {
			public string id;
			public string name;
			public string icon;
			public Dictionary<string, int> scores = new Dictionary<string, int>();
			public Dictionary<string, int> lastWeekScores = new Dictionary<string, int>();
			public string[] presents = new string[0];
		}

		private class ItemData {
			public string url;
			public int sizeType;
			public string bannerUrlPortrait;
			public string bannerUrlLandscape;
			public int position;
		}

		private class Score {

			public readonly int score;
			public readonly string option;

			public Score(int score, string option) {
				this.score = score;
				this.option = option;
			}
		}
	}

	// A local notification the game set: its message and date, as given.
	public class LocalNotification {

		public readonly string message;
		public readonly string date;

		internal LocalNotification(string message, string date) {
			this.message = message;
			this.date = date;
		}
	}

	// A present sent to another user.
	public class SentPresent {

		public readonly string toUserId;
		public readonly string category;

		internal SentPresent(string toUserId, string category) {
			this.toUserId = toUserId;
			this.category = category;
		}
	}
}
