/*
 * Builds a grid of BracketClassComponent rows for one level bracket. SetMinMaxLevel sets the
 * title, SetHero clones the reference row once per hero, and ResetList destroys every row. The
 * select button and the "no heroes" label follow whether the list holds any rows. Level-up clicks
 * from rows are passed to the view given through SetView, which must be assigned before any click.
 */
using System.Collections.Generic;

using UnityEngine;

public class BracketListComponent : MonoBehaviour
{
    [HideInInspector]
    public List<BracketClassComponent> ListOfHeroes;


    private IBracketList m_view;

    [SerializeField]
    private UILabel m_lblTitle;

    [SerializeField]
    private UIGrid m_classParent;

    [SerializeField]
    private UIButtonMultiTarget m_selectButton;   

    [SerializeField]
    private UILabel m_noHeroes;

    public int MinLevel;
    public int MaxLevel;

    [SerializeField]
    private BracketClassComponent m_reference;

    private bool m_started = false;
  
    /// <summary>
    /// e.g. 10 and 20 fill "level_range" with "10" and "20"; 30 and 30 fill "level_x_only" with
    /// "30".
    /// </summary>
    public void SetMinMaxLevel(int p_min, int p_max)
    {
        MinLevel = p_min;
        MaxLevel = p_max;
        
        if (p_min != p_max)
        {
            m_lblTitle.text = string.Format(NGUILocalization.Localize("level_range"), MinLevel.ToString(), MaxLevel.ToString());
        }
        else
        {
            m_lblTitle.text = string.Format(NGUILocalization.Localize("level_x_only"), MinLevel.ToString());
        }
    }

    private void Start()
    {
        // Guarded so SetHero can call this before Unity does without recreating the list and
        // losing rows.
        if (m_started)
        {
            return;
        }

        if (m_noHeroes != null)
        {
            m_noHeroes.enabled = true;
        }

        ListOfHeroes = new List<BracketClassComponent>();
        EnableSelectButton(false);
        if (m_lblTitle != null)
        {
            m_lblTitle.text = string.Format(NGUILocalization.Localize("level_range"), MinLevel.ToString(), MaxLevel.ToString());
        }
        m_started = true;
    }

    public void SetHero(string p_heroName, int p_level)
    {
        if (!m_started) Start();

        EnableSelectButton(true);

        if (m_noHeroes != null)
        {
            m_noHeroes.enabled = false;
        }

        // Instantiate a new component and insert it into the grid.
        BracketClassComponent component = Object.Instantiate(m_reference) as BracketClassComponent;
        
        component.SetClass(p_heroName);
        component.SetIcon(p_heroName);
        component.SetLevel(p_level);
        component.SetBracketListComponent(this);
        ListOfHeroes.Add(component);

        // Alternates stripes by position: the first row (Count 1) gets the background, the second
        // (Count 2) does not.
        component.SetBackground((ListOfHeroes.Count % 2) > 0);

        component.transform.parent = m_classParent.transform;
        component.transform.localScale = Vector3.one;
        component.transform.localPosition = Vector3.zero;
        // The name begins with the level, e.g. "12_sniper", and the sorted grid orders its
        // children by name.
        component.name = string.Format("{0}_{1}", p_level, p_heroName);

        m_classParent.sorted = true;
        m_classParent.repositionNow = true;

        component.gameObject.SetActive(true);
	}

    public void SetView(IBracketList p_view)
    {
        m_view = p_view;
    }

    public void ResetList()
    {
        // Nothing to clear if Start has never run, since the list is created there.
        if (null == ListOfHeroes)
        {
            return;
        }

        for (int i = 0; i < ListOfHeroes.Count; ++i)
        {
            Destroy(ListOfHeroes[i].gameObject);
        }

        ListOfHeroes.Clear();

        EnableSelectButton(false);

        if (m_noHeroes != null)
        {
            m_noHeroes.enabled = true;
        }
    }

    public void EnableSelectButton(bool p_value)
    {
        if(m_selectButton != null)
        {
            // DisableButton takes the inverse, so true here enables the button.
            m_selectButton.DisableButton(!p_value);
        }
    }

    public void HandleLevelUpButton(string p_heroName)
    {
        m_view.HandleLevelUp(p_heroName);
    }

}
