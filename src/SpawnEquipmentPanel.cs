/*
 * Relays the spawn screen's two equipment slots: the first slot is fed armor data and its clicks
 * raise onArmorActivateClick, and the second is fed gear data and raises onGearActivateClick.
 * Initialize hooks both slot events once and is called from Start and from each setter, so setting
 * data early does not lose the subscriptions.
 */
using System;
using com.branevia.ballistic.model.item.game.hero;
using UnityEngine;

public class SpawnEquipmentPanel : MonoBehaviour
{
    [SerializeField]
    private SpawnEquipmentItem m_item1;
    [SerializeField]
    private SpawnEquipmentItem m_item2;

    private bool m_initialized;

    public event Action onArmorActivateClick;
    public event Action onGearActivateClick;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        if(m_initialized)
        {
            return;
        }

        m_initialized = true;

        m_item1.onActivateClick += HandleArmorActivation;
        m_item2.onActivateClick += HandleGearActivation;
    }

    private void HandleArmorActivation()
    {
        Debug.Log("armor");
        if(onArmorActivateClick != null)
        {
            onArmorActivateClick();
        }
    }

    private void HandleGearActivation()
    {
        Debug.Log("gear");
        if(onGearActivateClick != null)
        {
            onGearActivateClick();
        }
    }

    public void SetArmor(ArmorType p_armor, bool p_active, bool p_locked, int p_minLevelToActivate, int p_cost)
    {
        Initialize();
        // The armor enum's name is passed as the slot name. The other values are forwarded
        // unchanged.
        m_item1.SetData(p_armor.ToString(), p_active, p_locked, p_minLevelToActivate, p_cost);
    }

    public void SetGear(HeroGear p_gear, bool p_active, bool p_locked, int p_minLevelToActivate, int p_cost)
    {
        Initialize();
        m_item2.SetData(p_gear.ToString(), p_active, p_locked, p_minLevelToActivate, p_cost);
    }


}
