/*
 * Skin-screen button for a vanity item. It stores the item, loads its icon by item name, and shows
 * an unequip marker while the button is in the Equipped state.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using Branevia.Ballistic.Presentation.View;

public class VanityItemSkinScreenButton : SkinScreenButton
{
  [SerializeField] private GameObject m_goUnequip;

  private VanityItem m_item;

  public void SetVanityItem(VanityItem p_item)
  {
    m_item = p_item;
    GetComponent<DynamicIconComponent>().SetVanityTexture(p_item.ItemName);
  }

  /// <summary>
  /// Left empty so the base class cannot replace the icon loaded in SetVanityItem.
  /// </summary>
  public override void SetSprite(string p_spriteName)
  {
    // Override to avoid setting dynamically loaded sprite on Skin button
  }

  public VanityItem GetVanityItem()
  {
    return m_item;
  }

  private void UnequipClick()
  {
    // m_view comes from the base class, and this button is passed to its UnequipClick.
    m_view.UnequipClick(this);
  }

  protected override void StateSwitch( SkinButtonState p_state, bool p_animate = true)
  {
    base.StateSwitch(p_state,p_animate);
    // Runs after the base state switch, so the unequip object follows the new state.
    ActivateWillUnequip(p_state == SkinButtonState.Equipped);
  }

  private void ActivateWillUnequip(bool p_value)
  {
    m_goUnequip.SetActive(p_value);
  }
}
