/*
 * Fills one lockbox shop row from a game item and its card info: the name and colour come from the
 * lockbox type, score progress is shown as text and on a slider, and the price, icon and a
 * type-named background sprite are set. Event lockboxes then override the name with the current
 * season event's key, reuse the Legendary background and load a dynamic icon by item name. Buy
 * hands the stored item to the lockbox popup.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.lockbox;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;

public class LockboxListItemTemplate : MonoBehaviour
{
	[SerializeField] private 	UILabel										m_name;
	[SerializeField]			UISprite									m_thumbnail		= null;
	[SerializeField] private	UILabel										m_currentPoints	= null;
	[SerializeField] private	UILabel										m_targetPoints	= null;
	[SerializeField] private	UISlider									m_slider		= null;
	[SerializeField] private	UILabel										m_bpPointsPrice	= null;
	[SerializeField] private	UITexture									m_icon			= null;
	[SerializeField] private	UISprite									m_bg			= null;
	[SerializeField] private	GameObject									m_buyPanel		= null;
	[SerializeField] private	DynamicIconComponent						m_dynamicIcon	= null;
	private 					LockboxGameItem								m_gameItem		= null;

	public void Setup(LockboxGameItem p_gameItem, LockboxCardInfo p_info)
	{
		m_gameItem = p_gameItem;
		m_name.text = NGUILocalization.Localize( "lockbox_type_" + m_gameItem.Type.ToString().ToLower() );
		m_name.color = ColorMapper.Instance.GetLockboxColors( m_gameItem.Type ).ActiveColor;
		m_currentPoints.text = p_info.CurrentScore.ToString();
		m_targetPoints.text = p_info.NeededScore.ToString();
		// The casts make this a fractional ratio, e.g. a current score of 30 and a needed score of
		// 120 give 0.25.
		m_slider.sliderValue = (float)p_info.CurrentScore / (float)p_info.NeededScore;
		m_bpPointsPrice.text = p_info.BpPrice.ToString();

		m_icon.mainTexture = ColorMapper.Instance.GetLockboxIcon( p_gameItem.Type ).Icon;
		m_bg.spriteName = "shop_weapon_slot_" + p_gameItem.Type.ToString().ToLower();

		// Runs after the generic setup so its name and background replace the type-based ones.
		if( p_gameItem.Type == LockboxType.Event )
		{
			m_name.text = NGUILocalization.Localize( SeasonManager.Instance.GetCurrentEventName() + "_lockbox" );
			m_bg.spriteName = "shop_weapon_slot_" + LockboxType.Legendary.ToString().ToLower();
			m_dynamicIcon.SetTexture ("lockbox_icons/lockbox_icon_" + p_gameItem.ItemName.ToLower() );
		}
	}

	public void Buy()
	{
		QCApplication.Instance.UI.LockboxPopup.EarlyPurchaseLockbox( m_gameItem );
	}
}
