/*
 * Fills the weapon detail panel: four stat bars with percentages, the reload, clip, range and ammo
 * lines, attachment names, the localized name and description, ownership state and a rental
 * countdown. Stats arrive as fractions and are drawn by SetStatBar. Text lines show "> --" when
 * their value is zero or less. The countdown that SetTimer stores is ticked once per second by
 * Update.
 */
using System;
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game;
using UnityEngine;

public class ArsenalWeaponDescription : MonoBehaviour
{
    [SerializeField]
	private UILabel            PowerNumber;
    [SerializeField]
	private UILabel            AccuracyNumber;
    [SerializeField]
	private UILabel            FireRateNumber;
    [SerializeField]
	private UILabel            MobilityNumber;

    [SerializeField]
	private Transform          PowerBar;
    [SerializeField]
	private Transform          AccuracyBar;
    [SerializeField]
	private Transform          FireRateBar;
    [SerializeField]
	private Transform          MobilityBar;

    [SerializeField]
	private UILabel            ReloadNumber;
    [SerializeField]
	private UILabel            ClipAmmoNumber;
    [SerializeField]
	private UILabel            RangeNumber;
    [SerializeField]
	private UILabel            MaxAmmoNumber;

    [SerializeField]
	private List<UILabel>      AttachmentList;
	public UIButtonMultiTarget BuyButton;

    [SerializeField]
	private UILabel            WeaponName;
    [SerializeField]
	private UILabel            WeaponDescription;

    [SerializeField]
    private GameObject m_permanent;
    [SerializeField]
    private GameObject m_rented;

	[SerializeField]
	private UILabel m_lblTimer;
    private long m_seconds;

    /// <summary>
    /// Starting at 1 makes the first Update with a non-negative m_seconds tick at once. Because
    /// m_seconds starts at 0, the timer then drops to -1 and stops until SetTimer sets it again.
    /// </summary>
    float m_counter = 1f;

    /// <summary>
    /// Takes the stat as a fraction. For example, 0.755 shows "75" (truncated) and scales the bar
    /// to about 102.7 of a full 136. Zero or negative values become 0.001, so the label reads 0 and
    /// the bar keeps a tiny nonzero width. Values above 1 show a percentage over 100, but the bar
    /// stops at 136.
    /// </summary>
    private void SetStatBar(float p_number, UILabel p_label, Transform p_transform)
    {
        if (p_number <= 0)
        {
            p_number = 0.001f;
        }
        p_label.text = string.Format("{0}", ((int)(p_number * 100)).ToString());
        p_transform.localScale = new Vector3(Mathf.Clamp(p_number * 136.0f, 0.0f, 136.0f)
                                             , p_transform.localScale.y
                                             , p_transform.localScale.z);
    }
    public void SetPower(float p_power)
    {
        this.SetStatBar(p_power, this.PowerNumber, this.PowerBar);
    }

    public void SetAccuracy(float p_accuracy)
    {
        this.SetStatBar(p_accuracy, this.AccuracyNumber, this.AccuracyBar);
    }

    public void SetFireRate(float p_firerate)
    {
        this.SetStatBar(p_firerate, this.FireRateNumber, this.FireRateBar);
    }

    public void SetMobility(float p_mobility)
    {
        this.SetStatBar(p_mobility, this.MobilityNumber, this.MobilityBar);
    }

    public void SetQuality(ItemQuality p_quality)
    {
        // The weapon name takes the colour that ColorMapper assigns to the quality.
        this.WeaponName.color = ColorMapper.Instance.GetItemColor(p_quality).QualityColor;
    }

    public void SetPurchased(bool p_owned)
    {
        if (m_permanent != null)
        {
            m_permanent.SetActive(p_owned);
        }
        if (m_rented != null)
        {
            m_rented.SetActive(!p_owned);
        }
    }

    void Update()
    {
        if (m_seconds >= 0)
        {
            m_counter += Time.deltaTime;
            if (m_counter >= 1f)
            {
                m_counter--;
                m_seconds--;
                SetCountdown();
            }
        }

    }

    /// <summary>
    /// Only stores the value. The label first changes on the next tick in Update, which already
    /// shows one second less.
    /// </summary>
    public void SetTimer(long p_seconds)
    {
        m_seconds = p_seconds;
    }

    private void SetCountdown()
    {
        if (m_seconds >= 0)
        {
            // Uses the same hours-and-minutes layout as the arsenal button, so minutes below 2
            // show as 01.
            m_lblTimer.text = string.Format("{0:00} : {1:00}"
                , m_seconds / 3600
                , (m_seconds % 3600 / 60) > 1 ? (m_seconds % 3600 / 60) : 1);
        }
    }


	public void SetReload(double p_reload)
	{
        if (p_reload <= 0d)
        {
            ReloadNumber.text = "> --";
            return;
        }
        // Shows one decimal place followed by the localized seconds abbreviation, so 1.26 gives ">
        // 1.3" and then the abbreviation.
        string message = string.Format("> {0}{1}", p_reload.ToString("0.0"), NGUILocalization.Localize("seconds_abbreviation"));
		this.ReloadNumber.text = message;
	}
	
	public void SetClipAmmo(int p_clipammo)
	{
        string text = p_clipammo > 0 ? string.Format("> {0}", p_clipammo.ToString()) : "> --";
		this.ClipAmmoNumber.text = text;
	}

    public void SetMaxAmmo(int p_maxammo)
    {
        string text = p_maxammo > 0 ? string.Format("> {0}", p_maxammo.ToString()) : "> --";
        this.MaxAmmoNumber.text = text;
    }

	public void SetRange(double p_range)
	{
		// Keeps one decimal only when the value is at least 0.1 away from a whole number. So 25.3
		// shows "25.3", while 25.04 and 25.96 round to 25 and 26.
		string format = Mathf.Abs((float)p_range - Mathf.Round((float)p_range)) >= 0.1f ? "0.0" : "0.";
        string text = p_range > 0d ? string.Format("> {0}{1}", p_range.ToString(format), NGUILocalization.Localize("meters_abbreviation")) : "> --";
        this.RangeNumber.text = text;
	}
	
	public void ClearAttachments()
	{
		for (int i = 0; i < AttachmentList.Count; ++i)
		{
			AttachmentList[i].text = string.Empty;
		}
	}
	
	/// <summary>
	/// Indices past the end of the list are ignored; the list is not grown.
	/// </summary>
	public void SetAttachment(int p_index, string p_key)
	{
		if (p_index >= AttachmentList.Count)
		{
			return;
		}
        AttachmentList[p_index].text = NGUILocalization.Localize(p_key, false).ToUpper();
	}
	
	public void SetWeaponName(string p_localization)
	{
        this.WeaponName.text = NGUILocalization.Localize(p_localization).ToUpper();
	}
	
	public void SetWeaponDescription(string p_localization)
	{
        // The key is lowercased and stripped of surrounding spaces before the lookup, and the
        // result is uppercased.
        this.WeaponDescription.text = NGUILocalization.Localize(p_localization.ToLower().Trim(new char[] {' '})).ToUpper();
	}
}
