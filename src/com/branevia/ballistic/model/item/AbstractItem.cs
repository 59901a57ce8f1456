/*
 * Base item model with a settable id, name and version, shared by subclasses.
 */
namespace com.branevia.ballistic.model.item {
	public class AbstractItem {

		public AbstractItem() {
		}

		public string ItemId {
			get;
			set;
		}

		public string ItemName {
			get;
			set;
		}

		public int ItemVersion {
			get;
			set;
		}

	}

}
