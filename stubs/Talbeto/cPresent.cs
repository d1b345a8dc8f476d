// Stand-in for the Talbeto binding's present record (Binding.cPresent), filled by TalbetoController.
namespace Binding {

	public class cPresent {

		public string presentId;
		public string category;
		public string content;
		public cFriend sentFrom;
		public string sentAt;

		public cPresent() {
			sentFrom = new cFriend();
		}
	}
}
