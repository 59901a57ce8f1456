/*
 * Builds a grid list of boost rows by cloning a hidden template item, keys each row by its boost's
 * ItemId, and forwards buy clicks from those rows to its controller. Start, or Clear (which runs
 * Start if Unity has not yet), creates the dictionary and hides the template, so one of them must
 * run before AddBoost. SetBoost then finds a row by ItemId to update its state and countdown, and
 * Clear destroys every clone.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.boost;
using Branevia.Ballistic.Presentation.View.Handler;
using Branevia.Ballistic.Presentation.Adapter;
using com.branevia.platform;

public class BoostComponent : MonoBehaviour, IGameItemHandler
{
    #region Inspector inserted

    [SerializeField]
    private BoostComponentController m_controller;    
    [SerializeField]
    private BoostComponentItem m_reference;
    [SerializeField]
    private UIGrid m_grid;

    #endregion

    private Dictionary<string, BoostComponentItem> m_dictionary;
    private bool m_started = false;
    private bool _visible = false;
    public bool IsVisible
    {
        get { return _visible; }
    }
    #region MonoBehaviour
    void OnEnable()
    {
        _visible = true;
        m_controller.OnComponentEnabled();
    }
    void OnDisable()
    {
        _visible = false;
        m_controller.OnComponentDisabled();
    }

    void Start()
    {
        // Clear may already have run Start. Without this flag, Unity's own Start would replace the
        // dictionary and lose track of rows added since.
        if (m_started)
            return;
                
        m_dictionary = new Dictionary<string, BoostComponentItem>();
        m_reference.gameObject.SetActive(false);
        m_started = true;
    }
    #endregion

    public void AddBoost(Boost p_boost, bool p_isLocked, int p_lockedLevel = 0)
    {
        BoostComponentItem _item = Instantiate(m_reference) as BoostComponentItem;
        _item.SetBuyItemHandler(this);
        _item.SetBoost(p_boost);
        _item.SetLocked(p_isLocked, p_lockedLevel);
        // Rows alternate their background by index: the first row (count 0) shows it, the second
        // does not, and so on.
        _item.EnableBackground(m_dictionary.Count % 2 == 0);
        _item.name = string.Format("{0}_{1}", m_dictionary.Count, p_boost.ItemName);
        // Dictionary.Add throws on a repeated ItemId, so each boost can be added only once between
        // Clear calls.
        m_dictionary.Add(p_boost.ItemId, _item);
        SetTransform(_item);
    }

    public void SetBoost(Boost p_boost, long p_timeLeft)
    {        
        if (m_dictionary.ContainsKey(p_boost.ItemId))
        {
            m_dictionary[p_boost.ItemId].SetState(p_timeLeft > 0);
            // Integer division by 1000 gives SetTimeLeft whole seconds; for example, 90500 becomes
            // 90.
            m_dictionary[p_boost.ItemId].SetTimeLeft(p_timeLeft/1000);
        }
        else
            Debug.LogError("BoostComponent::SetBoost This boost is not intantiated as an item: " + p_boost.ItemModel);
    }

    private void SetTransform(BoostComponentItem p_item)
    {
        // Setting parent keeps the world transform, so the local values are reset to seat the
        // clone in the grid. Setting repositionNow asks the UIGrid to lay out its children again.
        p_item.transform.parent = m_grid.transform;
        p_item.transform.localScale = Vector3.one;
        p_item.transform.localPosition = Vector3.zero;
        p_item.transform.localRotation = Quaternion.identity;

        p_item.gameObject.SetActive(true);
        m_grid.repositionNow = true;
    }

    #region IGameItemHandler implementation
    public void OnBuyButtonClick(IItemAdapter p_item)
    {
        m_controller.Buy(p_item);
    }
    public void OnInfoButtonClick(IItemAdapter p_item)
    {

    }
    #endregion

    public void Clear()
    {
        if (!m_started)
            Start();
        foreach (BoostComponentItem _item in m_dictionary.Values)
        {
            Destroy(_item.gameObject);
        }
        m_dictionary.Clear();
    }
}
