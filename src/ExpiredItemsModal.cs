/*
 * Modal that lists expired weapons and boosts as rows cloned from two hidden template components
 * into a grid, and routes row clicks to a PurchaseModalController. Start hides the templates and
 * creates the row list once. ClearView runs Start itself if needed and destroys every row.
 * AddWeapon and AddBoost each clone a template, fill it from localization, parent it under the
 * grid, alternate the row background by list index and ask the grid to reposition. The controller
 * is supplied from outside through SetController and receives the clicks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Expired item(s) modal
/// </summary>
public class ExpiredItemsModal : BallisticScreen
{
    //======================================================
    // References
    //======================================================
    protected PurchaseModalController m_controller;

    //======================================================
    // Serialized private properties
    //======================================================

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private ExpiredWeaponComponent m_reference;

    [SerializeField]
    private ExpiredBoostComponent m_boostReference;

    //======================================================
    // Private properties
    //======================================================
    private List<IExpiredComponent> m_list;

    /// <summary>
    /// Lets Start run only once, even though ClearView may call it before Unity does.
    /// </summary>
    private bool m_started = false;

    /// <summary>
    /// Sets the controller.
    /// </summary>
    public void SetController(PurchaseModalController p_controller)
    {
        m_controller = p_controller;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        // A second run is skipped so the row list is not replaced and existing rows stay tracked.
        if (m_started)
        {
            return;
        }

        base.Start();

        m_list = new List<IExpiredComponent>();
        
        // The templates stay inactive; only their clones are activated and shown.
        m_reference.gameObject.SetActive(false);

        m_boostReference.gameObject.SetActive(false);

        m_started = true;
    }

    //======================================================
    // Button events
    //======================================================

    public void OnButtonClick(ExpiredWeaponComponent p_component)
    {
        // Without a controller, the click is only logged as an error.
        if (m_controller != null)
        {
            m_controller.ExpiredWeaponOnClick(p_component.GetWeaponId());
        }
        else
        {
            UnityEngine.Debug.LogError("ExpiredWeaponModal::OnButtonClick " + p_component + " was clicked but this modal has no controller.");
        }
    }

    public void OnButtonClickBoost(ExpiredBoostComponent p_component)
    {
        if (m_controller != null)
        {
            m_controller.ExpiredBoostOnClick(p_component.GetBoostId());
        }
        else
        {
            UnityEngine.Debug.LogError("ExpiredWeaponModal::OnButtonClick " + p_component + " was clicked but this modal has no controller.");
        }
    }

    /// <summary>
    /// Adds the expired weapon.
    /// </summary>
    /// <param name="p_itemName">Weapon name.</param>
    /// <param name="p_model">Weapon model.</param>
    /// <param name="p_id">Weapon id.</param>
    /// <param name="p_category">Weapon category.</param>
    /// <param name="p_quality">Weapon quality.</param>
    public void AddWeapon(string p_itemName, string p_model, string p_id, string p_category, string p_quality, string p_hero, string p_skin)
    {
        // Instantiate copies the inactive template, so the clone is activated explicitly further
        // down.
        var component = Instantiate(m_reference) as ExpiredWeaponComponent;
        // The name is prefixed with the row index; for example, the third row for model "rifle"
        // becomes "2_rifle".
        component.name = m_list.Count + "_" + p_model;
        component.SetSprite(p_model, p_skin, p_quality);
        component.SetWeaponId(p_id);
        component.SetHero(p_hero);
        // Builds a key such as "expired_rare_guns" from quality "Rare" before localizing it.
        component.SetQuality( NGUILocalization.Localize(string.Format( "{0}_{1}_{2}", "expired", p_quality.ToLower(), "guns")));

        component.SetView(this);
        component.SetWeapon(NGUILocalization.Localize("item_" + p_itemName + "_name"), NGUILocalization.Localize(p_category));

        // Parenting under the grid makes the row one of the children the grid lays out.
        component.transform.parent = m_grid.transform;

        component.transform.localScale = UnityEngine.Vector3.one;
        component.transform.localPosition = UnityEngine.Vector3.one;

        component.gameObject.SetActive(true);
        // The count is read before Add, so it is the new row's index: index 0 gets no background,
        // 1 gets one, 2 none, giving alternating rows.
        component.EnableBackGround(m_list.Count % 2 == 0 ? false : true);
        m_list.Add(component);
        // Flags the grid to lay out its children again so the new row takes its slot.
        m_grid.repositionNow = true;
    }
   
    public void AddBoost(string p_itemName, string p_model, string p_id)
    {
        // Boost rows share m_list with weapon rows, so their names and backgrounds continue the
        // same index sequence.
        var component = Instantiate(m_boostReference) as ExpiredBoostComponent;
        component.name = m_list.Count + "_" + p_model;
        component.SetSprite(p_model.ToLower());
        component.SetTitle(NGUILocalization.Localize("item_" + p_itemName + "_name").ToUpper());
        component.SetSubtitle(NGUILocalization.Localize("boost"));
        component.SetBoostId(p_id);

        component.SetView(this);

        component.transform.parent = m_grid.transform;

        component.transform.localScale = UnityEngine.Vector3.one;
        component.transform.localPosition = UnityEngine.Vector3.one;

        component.gameObject.SetActive(true);
        component.EnableBackGround(m_list.Count % 2 == 0 ? false : true);
        m_list.Add(component);
        m_grid.repositionNow = true;
    }


    /// <summary>
    /// Raises the continue click event.
    /// </summary>
    private void OnContinueClick()
    {
        m_controller.OnExpiredModalContinueClick();
    }

    /// <summary>
    /// Clears the view.
    /// </summary>
    public void ClearView()
    {
        // Calling Start here ensures m_list exists when ClearView runs before Unity's Start.
        if (!m_started)
        {
            Start();
        }

        for (int i = 0; i < m_list.Count; i++)
        {
            // Each entry is cast to MonoBehaviour to reach and destroy its GameObject. The list is
            // cleared afterwards, so new rows restart at index 0.
            UnityEngine.Object.Destroy((m_list[i] as UnityEngine.MonoBehaviour).gameObject);
        }
        m_list.Clear();
    }
}
