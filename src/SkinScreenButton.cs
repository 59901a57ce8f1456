/*
 * Drives one skin button on the skin screen: its selected, will-equip and equipped visuals, an
 * hours-and-minutes countdown, and a hover tooltip. SetState stores the state and calls
 * StateSwitch. StateSwitch turns each visual on or off, either by sending OnClick to the call-in
 * and call-out objects when animating or by setting the target object active directly. Select and
 * equip clicks are forwarded, with this button, to the view given through SetView.
 */
using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class SkinScreenButton : MonoBehaviour {
	#region Serialized Objects
	[SerializeField]
	private UISprite m_background;
	[SerializeField]
	private UILabel m_name;
	[SerializeField]
	private GameObject m_goCallInEquip;
	[SerializeField]
	private GameObject m_goCallOutEquip;
	[SerializeField]
	private GameObject m_goCallInEquipped;
	[SerializeField]
	private GameObject m_goCallOutEquipped;
	[SerializeField]
	private GameObject m_goEquip;
	[SerializeField]
	private UIButtonMultiTarget m_btnSelected;
	[SerializeField]
	private GameObject m_goEquipped;
	[SerializeField]
	private Transform m_tooltipBoundsDefiner;
	#endregion

	protected SkinScreenView m_view;
	private SkinButtonState m_state = SkinButtonState.None;
	private HeroSkin m_skin;

	/// <summary>
	/// Becomes true after the first SetState and stays true. The select toggle is therefore
	/// activated only on that first call, though later calls can still deactivate it.
	/// </summary>
	private bool m_alreadyClicked;

	[SerializeField]
	private UILabel m_lblTimer;

	[SerializeField]
	private GameObject m_goTimer;

	private long m_seconds;
	private bool m_isCounting = false;
	private float m_counter = 0f;

	public enum SkinButtonState {
		None = 0,
		Selected,
		WillEquip,
		Equipped,
		EquippedNotSelected
	}

	public SkinButtonState GetState() {
		return m_state;
	}

	public void SetState(SkinButtonState p_state, bool p_animate = true) {
		m_state = p_state;

		StateSwitch(p_state, p_animate);

		m_alreadyClicked = true;
	}

	protected virtual void StateSwitch(SkinButtonState p_state, bool p_animate = true) {
		// Reads m_state, which SetState has already set to p_state.
		switch (m_state) {
			case SkinButtonState.None:
				ActivateSelectButton(false);
				ActivateEquipped(false, p_animate);
				ActivateWillEquip(false, p_animate);
				break;
			case SkinButtonState.Selected:
				ActivateSelectButton(true);
				ActivateEquipped(false, p_animate);
				ActivateWillEquip(false, p_animate);
				break;
			case SkinButtonState.WillEquip:
				ActivateSelectButton(true);
				ActivateEquipped(false, p_animate);
				ActivateWillEquip(true, p_animate);
				break;
			case SkinButtonState.Equipped:
				ActivateSelectButton(true);
				ActivateEquipped(true, p_animate);
				ActivateWillEquip(false, p_animate);
				break;
			case SkinButtonState.EquippedNotSelected:
				ActivateSelectButton(false);
				ActivateEquipped(true, p_animate);
				ActivateWillEquip(false, p_animate);
				break;
		}
	}

	private void ActivateSelectButton(bool p_value) {
		if (!p_value) {
			m_btnSelected.DeactiveToggle();
		}
		else if (!m_alreadyClicked) {
			m_btnSelected.ActiveToggle();
		}
	}

	private void ActivateWillEquip(bool p_value, bool p_animate) {
		if (p_animate) {
		if (p_value) {
			m_goCallInEquip.SendMessage("OnClick");
		}
		else {
			m_goCallOutEquip.SendMessage("OnClick");
		}
		}
		else {
			m_goEquip.SetActive(p_value);
		}
	}

	private void ActivateEquipped(bool p_value, bool p_animate) {
		if (p_animate) {
		if (p_value) {
			m_goCallInEquipped.SendMessage("OnClick");
		}
		else {
			m_goCallOutEquipped.SendMessage("OnClick");
		}
		}
		else {
			m_goEquipped.SetActive(p_value);
		}
	}

	public void SetTimer(long p_seconds) {
		m_seconds = p_seconds;
		m_goTimer.gameObject.SetActive(true);
		SetCountdown();
		// The label is filled before counting starts, so it shows the full time at once.
		m_isCounting = true;
	}

	private void SetCountdown() {
		
		if (m_seconds >= 0) {
			// Shows hours, then minutes within the hour, with minutes shown as at least 1. For
			// example, 3725 seconds shows 01 : 02, and 30 seconds shows 00 : 01.
			m_lblTimer.text =  string.Format("{0:00} : {1:00}", m_seconds / 3600L, 
			                                 m_seconds % 3600L / 60L > 1L ? m_seconds % 3600L / 60L : 1L);
		}
	}

	private void Update() {
		if (m_isCounting) {
			m_counter += Time.deltaTime;

			// At most one second is taken per frame, and the fraction over 1 carries into the next
			// frame.
			if (m_counter >= 1f) {
				m_counter--;
				m_seconds--;
				SetCountdown();
			}
			
			// Counting stops once seconds go negative. SetCountdown skips negative values, so the
			// label keeps its last shown time.
			if (m_seconds < 0) {
				m_isCounting = false;
			}
		}
	}

	public void SetView(SkinScreenView p_view) {
		m_view = p_view;
	}

	public virtual void SetSprite(string p_spriteName) {
		m_background.spriteName = p_spriteName;
		m_background.MarkAsChanged();
		m_background.MakePixelPerfect();
	}

	public void SetName(string p_text) {
		m_name.text = p_text;
	}

	public void SetHeroSkin(HeroSkin p_skin) {
		m_skin = p_skin;
	}

	public HeroSkin GetHeroSkin() {
		return m_skin;
	}

	private void SelectedClick() {
		m_view.SelectedClick(this);
	}

	private void EquipClick() {
		m_view.EquipClick(this);
	}

	/// <summary>
	/// Hovering shows a tooltip for the stored skin, bounded by m_tooltipBoundsDefiner, and
	/// hover-out hides it if the tooltip exists. Nothing happens before a skin is set or without a
	/// valid application instance.
	/// </summary>
	private void OnHover(bool p_isOver) {
		if (m_skin == null) {
			return;
		}

		if (!QCApplication.IsValidInstance) {
			return;
		}

		if (p_isOver) {
			GameItemTooltipContent content = new GameItemTooltipContent(m_skin);
			QCApplication.Instance.UI.Modal.Tooltip.ShowTooltip(content, gameObject, m_tooltipBoundsDefiner);			
		}
		else {
			if (QCApplication.Instance.UI.Modal.Tooltip != null) QCApplication.Instance.UI.Modal.Tooltip.Hide();
		}
	}
}
