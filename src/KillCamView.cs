/*
 * Fills in the kill-cam screen with one character's name, level, class, health, armor and weapon.
 * Each setter works on its own and writes the same text to every label in its list, so duplicate
 * copies of a field stay in sync. The weapon's quality color tints its name labels, its category
 * label and the glow plane. SetVisibility turns this object and the separate info object on or off
 * together.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.weapon;

/// <summary>
/// Kill cam view.
/// </summary>
public class KillCamView : BallisticScreen
{
	#region CLASS_VARIABLES
	[SerializeField]
	private List<UILabel> m_charNameLabels;
	[SerializeField]
	private List<UILabel> m_levelLabels;
	[SerializeField]
	private List<UILabel> m_classLabels;
	[SerializeField]
	private List<UILabel> m_weaponNameLabels;
	[SerializeField]
	private List<UISprite> m_classIcons;
	[SerializeField]
	private UITexture m_weaponIcon;
	[SerializeField]
	private GameObject m_infoObject;
	[SerializeField]
	private TweenColor m_nameTweenColor;
	[SerializeField]
	private UILabel m_weaponTier;
	[SerializeField]
	private UILabel m_weaponCategory;
	[SerializeField]
	private UILabel m_enemyHealth;
	[SerializeField]
	private UISlider m_enemyHealthBar;
	[SerializeField]
	private UILabel m_enemyArmor;
	[SerializeField]
	private UISlider m_enemyArmorBar;

	[SerializeField]
	private Branevia.Ballistic.Presentation.View.DynamicIconComponent m_dynamicIcon;

	[SerializeField]
	private Renderer m_glowPlane;

	[SerializeField]
	private TierStarComponent m_stars;
	#endregion CLASS_VARIABLES

	#region CLASS_UTILITIES
	#endregion CLASS_UTILITIES

	/// <summary>
	/// Gets the controller.
	/// </summary>
	/// <value>The controller.</value>
	protected KillCamController m_controller
	{
		get
		{
			return base.m_controller as KillCamController;
		}
	}


	/// <summary>
	/// Activates the current screen depending on the specified state.
	/// </summary>
	/// <param name="p_isVisible">If set to <c>true</c> p_is visible.</param>
	public void SetVisibility(bool p_isVisible)
	{
		// The info object is toggled separately because it need not be a child of this object.
		this.gameObject.SetActive(p_isVisible);
		this.m_infoObject.SetActive(p_isVisible);
	}

	public void SetCharName(string p_name, Team p_team)
	{
		for (int i = 0; i < m_charNameLabels.Count; i++) 
		{
			m_charNameLabels[i].text = p_name;
		}

		// SMOKE plays the tween forward and every other team plays it in reverse, so the name
		// color settles at one end of the tween or the other.
		if (p_team == Team.SMOKE)
		{
			m_nameTweenColor.Play(true);
		}
		else
		{
			m_nameTweenColor.Play(false);
		}
	}

	public void SetLevel(int p_lvl)
	{
		string lvlText = NGUILocalization.Localize("level") + " " + p_lvl;
		for (int i = 0; i < m_levelLabels.Count; i++) 
		{
			m_levelLabels[i].text = lvlText;
		}
	}

	public void SetClass(com.branevia.ballistic.model.item.game.hero.HeroClass p_class)
	{
		// The key is built from the lowercased enum name, so a value Foo looks up item_foo_name.
		string heroClassLoc = NGUILocalization.Localize("item_" + p_class.ToString().ToLower() + "_name");

		for (int i = 0; i < m_classLabels.Count; i++) 
		{
			m_classLabels[i].text = heroClassLoc;
		}
		for (int i = 0; i < m_classIcons.Count; i++) 
		{
			// The same lowercased enum name is the sprite name, and MakePixelPerfect resizes each
			// icon to that sprite's native size.
			m_classIcons[i].spriteName = p_class.ToString().ToLower();
			m_classIcons[i].MakePixelPerfect();
		}
	}

	public void SetHealth(float p_healthPercent, int p_healthNumber)
	{
		m_enemyHealth.text = p_healthNumber.ToString();
		m_enemyHealthBar.sliderValue = p_healthPercent;
	}

	public void SetArmor(float p_armorPercent, int p_armorNumber)
	{
		m_enemyArmor.text = p_armorNumber.ToString();
		m_enemyArmorBar.sliderValue = p_armorPercent;
	}

	public void SetWeapon(WeaponCategory p_weaponCategory, string p_weaponName, string p_weaponModel, WeaponTier p_tier, com.branevia.ballistic.model.item.game.weapon.Weapon p_weaponItem)
	{
		string weaponName = NGUILocalization.Localize(p_weaponName).ToUpper();
		// The tint comes from the item's Quality through ColorMapper, not from the tier argument.
		Color weapColor = Branevia.Ballistic.Presentation.Tools.ColorMapper.Instance.GetItemColor(p_weaponItem.Quality).QualityColor;

		for (int i=0; i < m_weaponNameLabels.Count; i++) 
		{
			m_weaponNameLabels[i].text = weaponName;
			m_weaponNameLabels[i].color = weapColor;
		}



		// The glow plane is recolored only inside this check, so it must be assigned whenever a
		// dynamic icon is.
		if (m_dynamicIcon != null)
		{
			m_dynamicIcon.SetWeaponTexture(p_weaponItem.ItemModel, p_weaponItem.SkinName);


			m_glowPlane.material.color = weapColor;
		}



		if (m_stars != null)
		{
			m_stars.SetQuality(p_weaponItem.Quality);
		}

		// The category label is localized with the lowercased enum name as its key.
		m_weaponCategory.text = NGUILocalization.Localize(p_weaponCategory.ToString().ToLower());
		m_weaponCategory.color = weapColor;
	}
}
