/*
 * Item model that adds a settable ConfigItemType to the base fields.
 */
using System;

namespace com.branevia.ballistic.model.item.config {
	public class ConfigItem : AbstractItem {
		
		public ConfigItem() {
		}

		public ConfigItemType Type {
			get;
			set;
		}
		
	}

}
