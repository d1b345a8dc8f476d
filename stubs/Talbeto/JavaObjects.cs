// Stand-in for the Java objects the Talbeto SDK hands to Unity (java.util.List, java.util.Date, its Friend, Ranking, Present, RelatedItem and notification parameters).
using System;
using System.Collections.Generic;

namespace StandIn.Talbeto {

	// java.util.List: what TalbetoController reads is size() and get(int).
	public class JavaList {

		private readonly List<object> items;

		internal JavaList() {
			items = new List<object>();
		}

		internal JavaList(IEnumerable<object> source) {
			items = new List<object>(source);
		}

		public int size() {
			return items.Count;
		}

		public object get(int index) {
			return items[index];
		}
	}

	// java.util.Date
	public class Date {

		internal readonly DateTime value;

		internal Date(DateTime value) {
			this.value = value;
		}
	}

	// a Talbeto user as seen from this account (a friend, or the account itself)
	public class Friend {

		private readonly string talbetoId;
		private readonly string displayName;
		private readonly string option;

		internal Friend(string talbetoId, string displayName, string option) {
			this.talbetoId = talbetoId;
			this.displayName = displayName;
			this.option = option;
		}

		public string getTalbetoId() {
			return talbetoId;
		}

		public string getDisplayName() {
			return displayName;
		}

		public string getOption() {
			return option;
		}

		// Every user here uses the app.
		public bool isUsingApp() {
			return true;
		}
	}

	// one row of a stage ranking
	public class Ranking {

		private readonly Friend friend;
		private readonly int rank;
		private readonly int score;
		private readonly bool self;
		private readonly bool friendOfMine;

		internal Ranking(Friend friend, int rank, int score, bool self, bool friendOfMine) {
			this.friend = friend;
			this.rank = rank;
			this.score = score;
			this.self = self;
			this.friendOfMine = friendOfMine;
		}

		public Friend getFriend() {
			return friend;
		}

		public int getRank() {
			return rank;
		}

		public int getScore() {
			return score;
		}

		public bool isSelf() {
			return self;
		}

		public bool isFriend() {
			return friendOfMine;
		}
	}

	// a present waiting for this account
	public class Present {

		private readonly string id;
		private readonly string category;
		private readonly string content;
		private readonly Friend sentFrom;

		internal Present(string id, string category, string content, Friend sentFrom) {
			this.id = id;
			this.category = category;
			this.content = content;
			this.sentFrom = sentFrom;
		}

		public string getId() {
			return id;
		}

		public string getCategory() {
			return category;
		}

		public string getContent() {
			return content;
		}

		public Friend getSentFrom() {
			return sentFrom;
		}
	}

	// a promotion item with its banners: an app that none of the account's friends uses
	public class RelatedItem {

		private readonly string url;
		private readonly int sizeType;
		private readonly string bannerUrlPortrait;
		private readonly string bannerUrlLandscape;
		private readonly int position;
		private readonly Date showAsNewUntil;
		private readonly Date showUntil;

		internal RelatedItem(string url, int sizeType, string bannerUrlPortrait, string bannerUrlLandscape, int position,
		                     DateTime showAsNewUntil, DateTime showUntil) {
			this.url = url;
			this.sizeType = sizeType;
			this.bannerUrlPortrait = bannerUrlPortrait;
			this.bannerUrlLandscape = bannerUrlLandscape;
			this.position = position;
			this.showAsNewUntil = new Date(showAsNewUntil);
			this.showUntil = new Date(showUntil);
		}

		public string getUrl() {
			return url;
		}

		public int getSizeType() {
			return sizeType;
		}

		public string getBannerUrlPortrait() {
			return bannerUrlPortrait;
		}

		public string getBannerUrlLandscape() {
			return bannerUrlLandscape;
		}

		public int getPosition() {
			return position;
		}

		public Date getShowAsNewUntil() {
			return showAsNewUntil;
		}

		public Date getShowUntil() {
			return showUntil;
		}

		public string getTypeAsString() {
			return "app";
		}
	}

	// the parameters of the last notification the device received (keys category, present, stage, userId, message)
	public class NotificationParameters {

		private readonly Dictionary<string, string> values = new Dictionary<string, string>();

		internal NotificationParameters() {
		}

		internal void Set(string key, string value) {
			values[key] = value;
		}

		public string get(string key) {
			string value;
			if(values.TryGetValue(key, out value)) return value;
			return null;
		}
	}
}
