/*
 * Builds the daily-bonus prize row. Each AddPrize call clones a hidden template, parents the clone
 * under a grid, fills it with the prize data and asks the grid to lay out again.
 */
using com.branevia.ballistic.model;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.network;
using com.branevia.platform;
using UnityEngine;
using Random = System.Random;

// ReSharper disable once CheckNamespace
public class DailyBonusModal : BallisticScreen
{
    #region Editor
    [SerializeField]
    DailyBonusPrizeComponent m_template;
    
    [SerializeField]
    UIGridAlignByMiddle m_targetGrid;

    #endregion
    protected override void Awake()
    {
        base.Awake();
        // The template stays hidden so that only its clones show; each clone copies the inactive
        // state and is re-activated in AddPrize.
        m_template.gameObject.SetActive(false);
    }
    
    public void AddPrize(InGameCurrency p_currency, string p_localizedPrizeName, string p_prizeTextureName)
    {
        GameObject prizeItem = Instantiate(m_template.gameObject) as GameObject;
        prizeItem.SetActive(true);

        // The local transform is reset after parenting, so the clone sits at the grid origin with
        // unit scale until the grid repositions it.
        prizeItem.transform.parent = m_targetGrid.transform;
        prizeItem.transform.localPosition = Vector3.zero;
        prizeItem.transform.localRotation = Quaternion.identity;
        prizeItem.transform.localScale = Vector3.one;
        
        DailyBonusPrizeComponent t_component = prizeItem.GetComponent<DailyBonusPrizeComponent>();
        t_component.SetPrize(p_currency, p_localizedPrizeName, p_prizeTextureName);

        // Flags the grid to reposition its children, so the new clone is included in the layout.
        m_targetGrid.repositionNow = true;
    }
}
