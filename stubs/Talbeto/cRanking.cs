// Stand-in for the Talbeto binding's ranking row (Binding.cRanking), filled by TalbetoController.
namespace Binding {

	public class cRanking {

		public cFriend friend;
		public int rank;
		public int score;
		public int isSelf;
		public int isFriend;
		public string option;

		public cRanking() {
			friend = new cFriend();
		}
	}
}
