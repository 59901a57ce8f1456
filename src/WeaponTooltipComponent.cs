/*
 * Fills a weapon tooltip from a Weapon model: a localized name tinted by item quality, the
 * category, hero classes, a bonus line, four stat bars with percent numbers, and lockbox markers.
 * Each text or value goes to every label or slider in its list, so a layout can show the same
 * field in several places.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.Tools;

public class WeaponTooltipComponent : TooltipComponent {

	[SerializeField] private GameObject 		m_goWithBonus;
	[SerializeField] private GameObject 		m_goWithoutBonus;
	[SerializeField] private UILabel			m_lblBonus;
	
	[SerializeField] private List<UILabel>		m_lblWeaponNames;
	[SerializeField] private List<UILabel>		m_lblWeaponCategories;

	[SerializeField] private List<UISlider>		m_powerSliders;
	[SerializeField] private List<UISlider>		m_accuracySliders;
	[SerializeField] private List<UISlider>		m_fireRateSliders;
	[SerializeField] private List<UISlider>		m_mobilitySliders;

	[SerializeField] private List<UILabel>		m_lblPowerNumbers;
	[SerializeField] private List<UILabel>		m_lblAccuracyNumbers;
	[SerializeField] private List<UILabel>		m_lblFireRateNumbers;
	[SerializeField] private List<UILabel>		m_lblMobilityNumbers;

	[SerializeField] private List<UILabel>		m_lblClasses;
	[SerializeField] private List<GameObject>		m_lockboxLabels;
	
	private com.branevia.ballistic.model.item.game.weapon.Weapon m_weapon;
	
	public void SetupContent(com.branevia.ballistic.model.item.game.weapon.Weapon p_item, float p_bonus, bool p_isLockbox)
	{
		m_weapon = p_item;
		
		SetBonus(p_bonus);
		
		// Set All labels.
		SetWeaponName(NGUILocalization.Localize(System.String.Format("item_{0}_name", m_weapon.ItemName)));
		SetItemQuality(p_item.Quality);
		// The category enum's name in lower case serves directly as the localization key.
		SetWeaponCategory(NGUILocalization.Localize(m_weapon.Category.ToString().ToLower()));
		SetClass(Branevia.Ballistic.Utils.Localization.LocalizationFacade.GetLocalizedHeroListForWeapon(p_item, true));
		
		// Set All Stats
		SetPower(p_item.Power);
		SetAccuracy(p_item.Accuracy);
		SetFireRate(p_item.FireRate);
		SetMobility(p_item.Mobility);
		SetIsLockbox(p_isLockbox);
	}

	private void SetIsLockbox(bool p_isLockbox)
	{		
		// Lockbox markers are optional; without the list the flag is ignored.
		if (m_lockboxLabels == null) return;
		
		for (int i = 0; i < m_lockboxLabels.Count; i++)
		{	
			m_lockboxLabels[i].SetActive(p_isLockbox);
		}
	}
	
	private void SetBonus(float p_value)
	{
		// A positive bonus shows the bonus variant; zero or negative shows the plain one. The
		// label text is set either way, and 0.15 becomes 15 in the localized format.
		m_goWithBonus.SetActive(p_value > 0);
		m_goWithoutBonus.SetActive(p_value <= 0);
		
		m_lblBonus.text = System.String.Format(NGUILocalization.Localize("tooltip_weapon_boost"), Mathf.RoundToInt(p_value * 100));
	}
	
	private void SetPower(float p_value)
	{
		SetSliderAndNumber(m_lblPowerNumbers, m_powerSliders, p_value);
	}
	
	private void SetAccuracy(float p_value)
	{
		SetSliderAndNumber(m_lblAccuracyNumbers, m_accuracySliders, p_value);
	}
	
	private void SetFireRate(float p_value)
	{
		SetSliderAndNumber(m_lblFireRateNumbers, m_fireRateSliders, p_value);
	}
	
	private void SetMobility(float p_value)
	{
		SetSliderAndNumber(m_lblMobilityNumbers, m_mobilitySliders, p_value);
	}

	private void SetClass(string p_string)
	{
		// Joins the localized prefix and the class list with a space.
		p_string = System.String.Format("{0} {1}", NGUILocalization.Localize("tooltip_classes_"), p_string);
		SetStringInLabels(m_lblClasses, p_string);
	}
	
	private void SetWeaponName(string p_string)
	{
		SetStringInLabels(m_lblWeaponNames, p_string);
	}

	private void SetWeaponCategory(string p_string)
	{
		SetStringInLabels(m_lblWeaponCategories, p_string);
	}
	
	private void SetStringInLabels(List<UILabel> p_list, string p_string)
	{
		foreach (UILabel label in p_list)
		{
			label.text = p_string;
		}
	}
	
	private void SetItemQuality(com.branevia.ballistic.model.item.game.ItemQuality p_quality)
	{
		SetColorInLabels(m_lblWeaponNames, ColorMapper.Instance.GetItemColor(p_quality).QualityColor);
	}
	
	private void SetColorInLabels(List<UILabel> p_list, Color p_color)
	{
		foreach (UILabel label in p_list)
		{
			label.color = p_color;
		}		
	}
	
	private void SetSliderValues(List<UISlider> p_list, float p_value)
	{
		foreach (UISlider slider in p_list)
		{
			slider.sliderValue = p_value;
		}
	}
	
	/// <summary>
	/// Stats arrive as fractions: the slider gets the raw value and the label its rounded percent.
	/// For example, 0.72 gives slider 0.72 and label 72. Mathf.RoundToInt sends halves to the even
	/// number, so 0.125 shows 12.
	/// </summary>
	private void SetSliderAndNumber(List<UILabel> p_labels, List<UISlider> p_sliders, float p_value)
	{
		SetSliderValues(p_sliders, p_value);
		int value = Mathf.RoundToInt(p_value * 100);
		SetStringInLabels(p_labels, value.ToString());			
	}
}
