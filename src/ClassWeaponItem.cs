/*
 * Fills one weapon row of the career stats from a ClassWeaponData. SetData sets the icon,
 * localized name, type, quality, kills, accuracy and shots fired. It also switches groups of
 * objects on or off depending on whether this row is the best weapon.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using Branevia.Ballistic.Presentation.View;

public class ClassWeaponItem : MonoBehaviour
{
  [SerializeField] private DynamicIconComponent m_component = null;
  [SerializeField] private UILabel m_name = null;
  [SerializeField] private UILabel m_type = null;
  [SerializeField] private UILabel m_quality = null;
  [SerializeField] private GameObject m_bestGunGroup = null;
  [SerializeField] private List<UILabel> m_kills = null;
  [SerializeField] private UILabel m_accuracy = null;
  [SerializeField] private UILabel m_shotsFired = null;
  [SerializeField] private List<GameObject> m_showOnlyForFirst;
  [SerializeField] private List<GameObject> m_showOnlyForRest;

  public void SetData(ClassWeaponData p_data, bool p_isBest)
  {
    m_component.SetWeaponTexture(p_data.PrefabName, p_data.SkinName);
    m_name.text = NGUILocalization.Localize("item_" + p_data.ItemName + "_name").ToUpper();
		// Melee weapons use the same "primary" key as primary weapons. Any other type logs a
		// warning and shows the raw enum name in parentheses.
		switch (p_data.Type)
		{
			case WeaponType.PrimaryWeapon:
				m_type.text = NGUILocalization.Localize("primary");
				break;
			case WeaponType.SecondaryWeapon:
				m_type.text = NGUILocalization.Localize("sidearms");
				break;
			case WeaponType.MeleeWeapon:
				m_type.text = NGUILocalization.Localize("primary");
				break;
			default:
				Debug.LogWarning("[ClassWeaponItem::SetData] Unsupported WeaponType: " + p_data.Type);
				m_type.text = "(" + p_data.Type.ToString() + ")";
				break;
		}
    // The key is "career_" plus the lowercased quality plus "_gun".
    m_quality.text = NGUILocalization.Localize("career_" + p_data.Quality.ToString().ToLower() + "_gun");

    // Every label in m_kills gets the same count, so the value can appear in more than one place
    // in the layout.
    foreach (UILabel killLabel in m_kills)
    {
      killLabel.text = p_data.Kills.ToString();
    }

    // Accuracy is a fraction, so 0.456 becomes 45.6, which rounds to "46%".
    m_accuracy.text = Mathf.RoundToInt(p_data.Accuracy * 100) + "%";
    m_shotsFired.text = p_data.ShotsFired.ToString();
    // Objects in m_showOnlyForFirst are active only for the best weapon, and those in
    // m_showOnlyForRest only for the others.
    foreach (GameObject go in m_showOnlyForFirst)
    {
      go.SetActive(p_isBest);
    }

    foreach (GameObject go in m_showOnlyForRest)
    {
      go.SetActive(!p_isBest);
    }

    m_bestGunGroup.SetActive(p_isBest);
  }

  /// <summary>
  /// Plain data holder that SetData reads.
  /// </summary>
  public class ClassWeaponData 
  {
    public string ItemName;
		public string PrefabName;
		public string SkinName;
    public WeaponType Type;
    public ItemQuality Quality;
    public float Accuracy;
    public int ShotsFired;
    public int Kills;
  }
}
