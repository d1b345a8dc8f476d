// Stand-in for the Talbeto binding's related item (promotion banner) record (Binding.cRelatedItem).
namespace Binding {

	public class cRelatedItem {

		public int index;
		public string url;
		// 2 = large panel, 3 = small panel
		public int sizeType;
		public string bannerUrlPortrait;
		public string bannerUrlLandscape;
		// 0 = the panel the menu scrolls to first
		public int position;
		public string showAsNewUntil;
		public string showUntil;
		public int frindsLength;

		public cRelatedItem() {
		}
	}
}
