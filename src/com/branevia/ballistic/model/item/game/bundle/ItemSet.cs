/*
 * Extends Bundle with a color stored as an integer and converted to a Unity Color each time
 * ItemColor is read.
 */
namespace com.branevia.ballistic.model.item.game.bundle
{
	using Branevia.Ballistic.Presentation.Tools;

	using UnityEngine;

	public class ItemSet : Bundle
	{
		private int m_intColor;

		private Color m_color;

		public ItemSet()
		{
		}

		public void SetIntColor(int p)
		{
			this.m_intColor = p;
		}

		public Color ItemColor
		{
			get
			{
				// ToString("X") gives uppercase hex without padding, so 255 becomes "FF" before it
				// reaches the mapper.
				return ColorMapper.Instance.HexToColor(this.m_intColor.ToString("X"));
			}
		}
	}
}
