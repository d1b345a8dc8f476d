// Stand-in for the Talbeto binding's friend record (Binding.cFriend), filled by TalbetoController.
namespace Binding {

	public class cFriend {

		public string talbetoId;
		public string name;
		public int isUsingApp;

		public cFriend() {
		}
	}
}
