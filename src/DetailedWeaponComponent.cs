/*
 * Fills a weapon detail panel from an IWeaponAdapter and plays its enter and exit transitions.
 * SetView must run first, because Show, Hide and the buy click all go through the stored
 * DetailedWeaponView. The first time Show or Hide runs, it moves the call-in or call-out object
 * under the view's CallInOutParent. They trigger transitions by sending OnClick, with a
 * side-specific one after m_delay when a direction is given. SetWeapon writes text, stat bars,
 * prices, bonus and warning, and it hides some objects when the weapon's quality tier is
 * gate-locked.
 */
using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Presentation.Tools;
using Branevia.Ballistic.Presentation.View;
using Branevia.Ballistic.Utils.Localization;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DetailedWeaponComponent : MonoBehaviour
{
	#region Inspector inserted
	[SerializeField]
	private GameObject m_callIn;
	[SerializeField]
	private GameObject m_callOut;

	[SerializeField]
	private GameObject m_callInRight;
	[SerializeField]
	private GameObject m_callOutRight;

	[SerializeField]
	private GameObject m_callInLeft;
	[SerializeField]
	private GameObject m_callOutLeft;

    [SerializeField]
    private TierStarComponent m_stars;

    /// <summary>
    /// SetWeapon deactivates these when the shop gate for the weapon's quality is locked.
    /// </summary>
    [SerializeField]
    private GameObject[] m_stuffToHideWhenTierLocked;
	#endregion

	private DetailedWeaponView m_view;
	private Weapon m_weapon;

    #region credit and plat flags
    [SerializeField]
    private GameObject m_goBonus;
    [SerializeField]
    private UILabel m_bonus;

    [SerializeField]
    private GameObject m_goPlatinumAndCredits;
    [SerializeField]
    private GameObject m_goPlatinumOnly;
    [SerializeField]
    private List<UILabel> m_platinum;
    [SerializeField]
    private UILabel m_credits;
    #endregion

    #region stats
    [SerializeField]
    private StatBar m_power;
    [SerializeField]
    private StatBar m_accuracy;
    [SerializeField]
    private StatBar m_stability;
    [SerializeField]
    private StatBar m_mobility;
    #endregion

    #region weapon stats
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_category;
    [SerializeField]
    private UILabel m_class;
    [SerializeField]
    private UILabel m_type;
    [SerializeField]
    private UILabel m_reload;
    [SerializeField]
    private UILabel m_clipammo;
    [SerializeField]
    private UILabel m_maxammo;
    [SerializeField]
    private UILabel m_range;
    #endregion

    #region Weapon attachments
    [SerializeField]
    private List<UILabel> m_attachmentList;
    #endregion

    #region Warning
    [SerializeField]
    private GameObject m_goWarning;
    [SerializeField]
    private UILabel m_lblWarningClass;
    #endregion

    #region what you do with it modal
    [SerializeField]
    private UILabel m_lblLockbox;
    [SerializeField]
    private UILabel m_lblBuyButton;
    #endregion

    public void SetView(DetailedWeaponView p_view)
	{
		m_view = p_view;
	}

	void OnDestroy()
	{
		// Show and Hide may have moved these two out from under this object, so they are destroyed
		// explicitly; destroying this object would not take them with it.
		Destroy(m_callIn.gameObject);
		Destroy(m_callOut.gameObject);
	}

    public void Show(int p_direction = 0)
	{
		// The parent check makes the move happen once; later calls find the object already moved.
		if (m_callIn.transform.parent == transform)
		{
			m_callIn.transform.parent = m_view.CallInOutParent;
		}
		m_callIn.SendMessage("OnClick");

		// A positive direction triggers the right call-in and a negative one the left, each
		// m_delay seconds after the main call-in; a direction of 0 triggers only the main one.
		if (p_direction > 0)
		{
			StartCoroutine(CallDelayed(m_callInRight, m_delay));
		}
		else if (p_direction < 0)
		{
			StartCoroutine(CallDelayed(m_callInLeft, m_delay));
		}
	}


    [SerializeField]
    private float m_delay = 0.2f;
	private IEnumerator CallDelayed(GameObject p_go, float p_seconds)
	{
		yield return new WaitForSeconds(p_seconds);
		p_go.SendMessage("OnClick");
	}

    public void Hide(int p_direction = 0)
	{
		if (m_callOut.transform.parent == transform)
		{
			m_callOut.transform.parent = m_view.CallInOutParent;
		}

		// Unlike Show, a nonzero direction triggers only the side call-out after the delay;
		// m_callOut itself is clicked only for a direction of 0.
		if (p_direction > 0)
		{
			StartCoroutine(CallDelayed(m_callOutRight, m_delay));
		}
		else if (p_direction < 0)
		{
			StartCoroutine(CallDelayed(m_callOutLeft, m_delay));
		}
		else
		{
			m_callOut.SendMessage("OnClick");
		}
	}

	public void SetWeapon(IWeaponAdapter p_weapon, bool p_hasHero, double p_specialBonus = 0)
	{
		SetTitle(NGUILocalization.Localize("item_" + p_weapon.GetName().ToLower() + "_name"));
		SetCategory(NGUILocalization.Localize(p_weapon.GetWeaponCategory().ToString().ToLower()));
		// Weapons open to every hero get one shared label; other weapons list their heroes.
		if (p_weapon.IsAvailableForAllHeroes())
			SetClass(NGUILocalization.Localize("all_classes_simple"));
		else
			SetClass(LocalizationFacade.GetLocalizedHeroListForWeapon(p_weapon.GetGameItem() as Weapon, false));
		SetType(NGUILocalization.Localize(p_weapon.GetWeaponType().ToString().ToLower() + "_simple"));

		SetPower(p_weapon.GetPower());
		SetAccuracy(p_weapon.GetAccuracy());
		// The fire rate value drives the m_stability bar.
		SetFireRate(p_weapon.GetFireRate());
		SetMobility(p_weapon.GetMobility());

		SetReload(p_weapon.GetReloadSpeed());
		SetClipAmmo(p_weapon.GetClipAmmo());
		SetRange(p_weapon.GetRange());
		SetMaxAmmo(p_weapon.GetMaxAmmo());

		SetQuality(p_weapon.GetItemQuality());

		// Clearing first keeps a previous weapon's attachment text off labels this weapon does not
		// fill. SetAttachment drops attachments beyond the label count.
		ClearAttachments();
		if (p_weapon.GetAttachments() != null)
		{
			for (int _i = 0; _i < p_weapon.GetAttachments().Count; _i++)
			{
				SetAttachment(_i, string.Format("attachment_{0}", p_weapon.GetAttachments()[_i].ToString().ToLower()));
			}
		}

		SetPlatinum(p_weapon.GetCheapestPrice(com.branevia.platform.InGameCurrency.Platinum));
		SetCredits(p_weapon.GetCheapestPrice(com.branevia.platform.InGameCurrency.Credits));
        SetBonus(p_specialBonus);
        // The warning shows only when p_hasHero is false, and it names the heroes who can use the
        // weapon.
        SetWarning(p_hasHero, LocalizationFacade.GetLocalizedHeroListForWeapon(p_weapon.GetGameItem() as Weapon, false));

        // These objects are only deactivated here; this method never reactivates them.
        if (QCApplication.IsValidInstance && QCApplication.Instance.UI.Shop.IsGateLocked(p_weapon.GetItemQuality()))
        {
            for(int _i = 0; _i < m_stuffToHideWhenTierLocked.Length; _i++)
                m_stuffToHideWhenTierLocked[_i].SetActive(false);
        }
    }

    private void SetBonus(double p_bonus)
    {
        // The fraction becomes a truncated percent, so 0.25 gives 25, placed into the localized
        // format. The bonus flag shows only above 0.
        m_bonus.text = string.Format(NGUILocalization.Localize("arsenal_premium_bonus"), ((int)(p_bonus * 100)).ToString());
        m_goBonus.SetActive(p_bonus > 0);
    }

    private void SetPlatinum(int p_price)
    {
        for (int _i = 0; _i < m_platinum.Count; _i++)
        {
            m_platinum[_i].text = p_price.ToString("N0");
        }        
    }

    private void SetCredits(int p_price)
    {
        m_credits.text = p_price.ToString("N0");
        // The toggle runs only when the platinum-only object is assigned. A credit price above 0
        // shows the combined group; 0 or less shows the platinum-only group.
        if (m_goPlatinumOnly != null)
        {
            bool _hasCredits = p_price > 0;
            m_goPlatinumAndCredits.SetActive(_hasCredits);
            m_goPlatinumOnly.SetActive(!_hasCredits);
        }
    }

	private void SetPower(float p_power)
	{
		SetStatBar(p_power, m_power);
	}

	private void SetAccuracy(float p_accuracy)
	{
		SetStatBar(p_accuracy, m_accuracy);
	}

	private void SetFireRate(float p_stability)
	{
		SetStatBar(p_stability, m_stability);
	}

	private void SetMobility(float p_mobility)
	{
		SetStatBar(p_mobility, m_mobility);
	}

	private void SetStatBar(float p_number, StatBar p_stat)
	{
        // A floor of 0.001 keeps the bar from collapsing to zero width, and the label then reads 0
        // because 0.1 truncates to 0. Otherwise, 0.756 shows 75 and, with a MaxSize of 200, scales
        // the bar to 151.2 on x.
        if (p_number <= 0)
            p_number = 0.001f;
        p_stat.Label.text = string.Format("{0}", ((int)(p_number * 100)).ToString());
        p_stat.Bar.localScale = new Vector3(p_number * p_stat.MaxSize, p_stat.Bar.localScale.y, p_stat.Bar.localScale.z);
	}

	private void SetTitle(string p_string)
	{
		m_title.text = p_string.ToUpper();
	}

	private void SetCategory(string p_string)
	{
		m_category.text = p_string.ToUpper();
	}

	private void SetClass(string p_string)
	{
		m_class.text = p_string;
	}

	private void SetType(string p_string)
	{
		m_type.text = p_string;
	}

    private void SetReload(float p_reload)
    {
        // Zero or less reads --. Otherwise the value shows one decimal plus the localized seconds
        // mark, so 2.46 reads 2.5.
        if (p_reload <= 0)
        {
            m_reload.text = "--";
            return;
        }
        string _reload = string.Format("{0}{1}", p_reload.ToString("0.0"), NGUILocalization.Localize("seconds_abbreviation"));
        m_reload.text = _reload;
    }

    private void SetClipAmmo(int p_clipammo)
    {
        string _clipammo = p_clipammo > 0 ? string.Format("{0}", p_clipammo.ToString()) : "--";
        m_clipammo.text = _clipammo;
    }   

    private void SetMaxAmmo(int p_maxammo)
    {
        string _maxammo = p_maxammo > 0 ? string.Format("{0}", p_maxammo.ToString()) : "--";
        m_maxammo.text = _maxammo;
    }

    private void SetRange(float p_range)
    {
        // Values within 0.1 of a whole number get no fractional digits, so 24.95 shows as 25.
        // Others keep one digit, so 12.34 shows 12.3. Zero or less reads --.
        string _f = Mathf.Abs(p_range - Mathf.Round(p_range)) < 0.1f ? "0." : "0.0";
        string _range = p_range > 0 ? string.Format("{0}{1}", p_range.ToString(_f), NGUILocalization.Localize("meters_abbreviation")) : "--";
        m_range.text = _range;
    }

	private void ClearAttachments()
	{
		for (int _i = 0; _i < m_attachmentList.Count; _i++)
		{
			m_attachmentList[_i].text = string.Empty;
		}
	}

    private void SetAttachment(int p_index, string p_key)
	{
		if (p_index >= m_attachmentList.Count)
			return;

        m_attachmentList[p_index].text = NGUILocalization.Localize(p_key, false).ToUpper();
	}

    /// <summary>
    /// Serializable so that each bar's label, bar transform and full width can be set in the
    /// inspector.
    /// </summary>
    [System.Serializable]
	public class StatBar
	{
		public UILabel Label;
		public Transform Bar;
		public float MaxSize;
	}

    private void SetWarning(bool p_hasHero, string p_class)
    {
        m_goWarning.SetActive(!p_hasHero);
        m_lblWarningClass.text = p_class;
    }

    private void SetQuality(ItemQuality p_quality)
    {        
        // Quality sets the title color; the star display is optional.
        m_title.color = ColorMapper.Instance.GetItemColor(p_quality).QualityColor;
        if (m_stars != null)
            m_stars.SetQuality(p_quality);
    }

    public void ShowLockbox(bool p_value)
    {
        m_lblLockbox.gameObject.SetActive(p_value);
        // The buy button text follows the lockbox label: unlock_lockbox when the label shows,
        // unlock_gun otherwise.
        string _key = p_value ? "unlock_lockbox" : "unlock_gun";
        
        m_lblBuyButton.text = NGUILocalization.Localize(_key);
    }

    #region callouts
    /// <summary>
    /// Reached by message name; it forwards to the view set by SetView.
    /// </summary>
    void OnBuyClick()
    {
        m_view.OnBuyClick();
    }

    /// <summary>
    /// Destroys the whole panel when the call-out reports it is done, which runs OnDestroy for the
    /// moved objects.
    /// </summary>
    void CallOutFinished()
    {
        Destroy(gameObject);
    }
    #endregion
}
