/*
 * Keeps one small hero entry per hero class. Each entry is cloned from a hidden template the first
 * time its class arrives and updated in place after that. The controller pushes HeroData through
 * SetHeroData, which also records ownership. Entries call OnHeroBuy, OnHeroInfo and OnHeroLevelUp,
 * which relay to the controller; OnHeroInfo first picks the owned or not-owned details transition
 * from the recorded ownership. Enabling and disabling the view notify the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class HeroListView : MonoBehaviour
{
    [SerializeField]
    private HeroListController m_controller;

    [SerializeField]
    private SmallHeroComponent m_heroItemTemplate;

    [SerializeField]
    private GameObject m_callInHeroDetailsOwned;
    [SerializeField]
    private GameObject m_callInHeroDetailsNotOwned;
    [SerializeField]
    private GameObject m_callOutMainMenu;

    private Dictionary<HeroClass, SmallHeroComponent> m_heroes = new Dictionary<HeroClass, SmallHeroComponent>();

    /// <summary>
    /// Holds ownership as last passed to SetHeroData. OnHeroInfo indexes it directly, so a class
    /// that was never set throws, and Clear leaves this map untouched.
    /// </summary>
    private Dictionary<HeroClass, bool> m_heroIsOwned = new Dictionary<HeroClass, bool>();

    protected void Awake()
    {
        m_heroItemTemplate.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        m_controller.OnViewEnabled();
    }

    void OnDisable()
    {
        m_controller.OnViewDisabled();
    }

    public void SetHeroData(HeroData p_data)
    {
        SmallHeroComponent hero;
        // A class seen before reuses its entry. Only on first sight is a clone made, parented
        // beside the template with the template's local position and scale.
        if (! m_heroes.TryGetValue(p_data.HeroClass, out hero))
        {
            hero = Instantiate(m_heroItemTemplate) as SmallHeroComponent;

            hero.transform.parent = m_heroItemTemplate.transform.parent;
            hero.transform.localPosition = m_heroItemTemplate.transform.localPosition;
            hero.transform.localScale = m_heroItemTemplate.transform.localScale;
            hero.gameObject.SetActive(true);

            hero.SetView(this);

            // The search includes inactive children, and only the first onboarding component found
            // gets this class's step name.
            OnboardingControlledObject[] ooc = hero.GetComponentsInChildren<OnboardingControlledObject>(true);
            if (ooc.Length > 0)
            {
                ooc[0].CustomStepNames.Add(m_controller.GetOnboardingStepName(p_data.HeroClass));
                ooc[0].UpdateState();
            }

            m_heroes[p_data.HeroClass] = hero;
        }
        
        // Odd Order values get the background and even ones do not, which alternates rows: orders
        // 1 and 3 get it, 2 and 4 do not.
        hero.EnableBackground(! (p_data.Order % 2 == 0));
        // Produces a name such as 2_vanguard. The parent grid is set to sort, and NGUI's grid
        // orders sorted children by name, so Order decides position.
        hero.name = string.Format("{0}_{1}", p_data.Order.ToString(), p_data.HeroClass.ToString().ToLower());
        UIGrid grid = NGUITools.FindInParents<UIGrid>(hero.gameObject);
        if (grid)
        {
            grid.repositionNow = true;
            grid.sorted = true;
        }

        hero.SetHero(p_data.HeroClass, p_data.IsOwned);
        hero.SetLevelInfo(p_data.CurrentLevel, p_data.CurrentXP, p_data.TotalXP, p_data.CanLevelUp, p_data.IsOwned);
        hero.SetXPInfo (p_data.SkillPoints, p_data.EarnedXP, p_data.EarnedXPWithBoost, p_data.HasXPBonus);
        hero.SetPurchaseInfo(p_data.BPPrice, p_data.CreditPrice);

        m_heroIsOwned[p_data.HeroClass] = p_data.IsOwned;
    }

    public void OnHeroBuy(HeroClass p_hero)
    {
        m_controller.OnHeroBuy(p_hero);
    }

    public void OnHeroInfo(HeroClass p_hero)
    {
        if (m_heroIsOwned[p_hero])
        {
            m_callInHeroDetailsOwned.SendMessage("OnClick");
        }
        else
        {
            m_callInHeroDetailsNotOwned.SendMessage("OnClick");
        }

        // The details transition is sent first, then the main-menu call-out, and the controller is
        // told last.
        m_callOutMainMenu.SendMessage("OnClick");
        m_controller.OnHeroInfo(p_hero);
    }

    public void OnHeroLevelUp(HeroClass p_hero)
    {
        m_controller.OnHeroLevelUp(p_hero);
    }

    /// <summary>
    /// Destroys all entries and empties the entry map, so the next SetHeroData for any class clones
    /// a new entry.
    /// </summary>
    public void Clear()
    {
        foreach (SmallHeroComponent item in m_heroes.Values)
        {
            Destroy(item.gameObject);
        }
        m_heroes.Clear();
    }

    /// <summary>
    /// Per-class values passed in by the controller. Order drives both the entry's name, and so its
    /// place in the sorted grid, and its background parity.
    /// </summary>
    public class HeroData
    {
        public HeroClass HeroClass;
        public bool IsOwned;

        public int CurrentLevel;
        public int CurrentXP;
        public int TotalXP;
        public bool CanLevelUp;

        public int Order;

        public int SkillPoints;
        public int EarnedXP;
        public int EarnedXPWithBoost;
        public bool HasXPBonus;

        public int BPPrice;
        public int CreditPrice;
    }
}
