/*
 * Shows career statistics for one hero class at a time, chosen from a generated list of class
 * entries. InitWithClasses must run first: it builds one list entry per class and resets the
 * per-class data and weapon dictionaries. The first class reuses the reference item and every
 * later class gets a clone. SetClassData then fills those dictionaries one class at a time,
 * sorting and trimming that class's weapon list. Selecting an entry, or enabling the screen, calls
 * ShowClassData, which copies the stored figures into labels, medal slots, the two stat tables and
 * a reused pool of weapon rows under the weapons grid.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;

public class ClassStatsView : BallisticScreen
{
    /// <summary>
    /// Upper bound on the weapon rows SetClassData keeps for a class. Fewer are kept when the list
    /// is shorter or when later entries have zero shots fired.
    /// </summary>
    [SerializeField]
    private int m_weaponsToShow = 3;
    [SerializeField]
    private UIGrid m_classList;
    [SerializeField]
    private ClassListItem m_refItem;
    [SerializeField]
    private UISprite m_classThumb;
    [SerializeField]
    private UILabel m_className;
    [SerializeField]
    private UILabel m_matchCount;
    [SerializeField]
    private UILabel m_timePlayed;
    [SerializeField]
    private UILabel m_currentLevel;
    [SerializeField]
    private UILabel m_maxLevel;
    [SerializeField]
    private UILabel m_currentXP;
    [SerializeField]
    private UILabel m_nextLevelXP;
    [SerializeField]
    private UISlider m_levelProgress;
    [SerializeField]
    private UILabel m_killDeathRatio;
    [SerializeField]
    private UILabel m_kills;
    [SerializeField]
    private UILabel m_deaths;
    [SerializeField]
    private UILabel m_playFrequency;
    [SerializeField]
    private UILabel m_skillPoints;
    [SerializeField]
    private UILabel m_Loadout;
    /// <summary>
    /// Filled by index from the data's Medals list in ShowClassData, so it needs at least as many
    /// slots as there are medals, or the indexer throws.
    /// </summary>
    [SerializeField]
    private List<StatComponent> m_medalsList;
    /// <summary>
    /// Cell i of each table is filled from entry i of the matching LeftTable or RightTable, so each
    /// data table needs at least as many entries as its table has cells.
    /// </summary>
    [SerializeField]
    private StatTableComponent m_leftTable;
    [SerializeField]
    private StatTableComponent m_rightTable;
    [SerializeField]
    private UIGrid m_weaponsGrid;
    /// <summary>
    /// Prototype for the weapon rows. SetClassData also shows or hides this object, depending on
    /// whether the class being set has weapons.
    /// </summary>
    [SerializeField]
    private ClassWeaponItem m_weaponTemplate;
    /// <summary>
    /// Sent an OnClick message each time a class is selected, before the new class's data is shown.
    /// </summary>
    [SerializeField]
    private GameObject m_panelAnimationCallIn;

    /// <summary>
    /// Maps each class to its list entry. The reference item is stored under the first class, so
    /// rebuilding the list must not destroy it.
    /// </summary>
    Dictionary<HeroClass, ClassListItem> m_items;

    /// <summary>
    /// Written by SetClassData and read by ShowClassData. A class that was never given data has no
    /// key here.
    /// </summary>
    Dictionary<HeroClass, CareerStatsData> m_classesData;
    /// <summary>
    /// Sorted and trimmed weapon lists, one per class. An empty list means no weapon rows are
    /// shown.
    /// </summary>
    Dictionary<HeroClass, List<ClassWeaponItem.ClassWeaponData>> m_classesWeapons;
    HeroClass m_bestClass;

    /// <summary>
    /// Narrows the base controller to the career-stats type; the as-cast yields null if the base
    /// controller is of another type.
    /// </summary>
    protected CareerStatsController m_controller
    {
        get { return base.m_controller as CareerStatsController; }
    }

    /// <summary>
    /// Runs when a list entry is selected. The animation object is messaged first, and the class is
    /// shown only if the sender carries a ClassListItem.
    /// </summary>
    void OnClassSelected(GameObject p_sender)
    {
        m_panelAnimationCallIn.SendMessage("OnClick");

        ClassListItem item = p_sender.GetComponent<ClassListItem>();
        if (item)
        {
            ShowClassData(item.Class);
        }
    }

    /// <summary>
    /// Rebuilds the class list from p_classes. Clones from an earlier call are destroyed, but the
    /// reference item is kept because it is reused for the first class.
    /// </summary>
    public void InitWithClasses(List<HeroClass> p_classes)
    {
        if (m_items != null)
        {
            foreach (ClassListItem item in m_items.Values)
            {
                // Skips the reference item and any entry whose object no longer exists.
                if (item != m_refItem && item != null && item.gameObject != null)
                {
                    Destroy(item.gameObject);
                }
            }
            m_items.Clear();
        }

        // New dictionaries drop all data from an earlier call, so SetClassData must run again for
        // each class after this.
        m_items = new Dictionary<HeroClass, ClassListItem>();
        m_classesData = new Dictionary<HeroClass, CareerStatsData>();
        m_classesWeapons = new Dictionary<HeroClass, List<ClassWeaponItem.ClassWeaponData>>();

        foreach (HeroClass hClass in p_classes)
        {
            ClassListItem item;
            // The first class takes the reference entry itself. Every later class gets a clone,
            // parented to the list and reset to an identity local transform so the grid can place
            // it.
            if (m_items.Count == 0)
            {
                item = m_refItem;
            }
            else
            {
                item = Instantiate(m_refItem) as ClassListItem;
                item.transform.parent = m_classList.transform;
                item.transform.localPosition = new Vector3(0f, 0f, 0f);
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            item.Class = hClass;
            m_items[hClass] = item;
        }

        // Asks the grid to lay the entries out again on its next update.
        m_classList.repositionNow = true;
    }

    /// <summary>
    /// On every enable, the reference entry, which holds the first class, is toggled and then its
    /// class is shown, so the screen opens on the first class. For that to work, InitWithClasses
    /// and SetClassData for that class must already have run.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        m_refItem.gameObject.SendMessage("ActiveToggle");

        OnClassSelected(m_refItem.gameObject);
    }

    /// <summary>
    /// Stores one class's stats and chooses its weapons to display. p_class must already have a
    /// list entry from InitWithClasses, or the IsBest lookup throws.
    /// </summary>
    public void SetClassData(HeroClass p_class, CareerStatsData p_data, List<ClassWeaponItem.ClassWeaponData> p_weapons, bool p_isBestClass)
    {
        p_data.PopulateTables();
        m_classesData[p_class] = p_data;
        
        m_items[p_class].IsBest = p_isBestClass;

        // With no weapons, the class gets an empty list and the weapon
        // template is hidden.
        if (p_weapons == null || p_weapons.Count == 0)
        {
            Debug.LogWarning("[ClassStatsView::SetClassData] p_weapons is null or empty!");
            m_weaponTemplate.gameObject.SetActive(false);
            m_classesWeapons[p_class] = new List<ClassWeaponItem.ClassWeaponData>();
            return;
        }
        else
        {
            // All classes share the template's active state, so it follows whichever class was set
            // last.
            m_weaponTemplate.gameObject.SetActive(true);
        }

        // sort weapons by kills, then accuracy, then shots fired
        p_weapons.Sort(delegate(ClassWeaponItem.ClassWeaponData a, ClassWeaponItem.ClassWeaponData b)
        {
            // Each branch computes b minus a, so higher values sort first. For example, kills of 5
            // and 8 put the 8 first. With equal kills, accuracies 0.4 and 0.6 give Sign(0.2) = 1,
            // so the 0.6 weapon comes first. With equal accuracy, more shots fired come first.
            if (a.Kills != b.Kills)
            {
                return b.Kills - a.Kills;
            }
            else if (! Mathf.Approximately(a.Accuracy, b.Accuracy))
            {
                return (int) Mathf.Sign(b.Accuracy - a.Accuracy);
            }
            return b.ShotsFired - a.ShotsFired;
        });

        // A trace with m_weaponsToShow = 3 and sorted shots fired of 40, 0, 12: index 0 is always
        // kept, index 1 is skipped for zero shots, and index 2 is kept, giving two weapons. A
        // skipped entry is not replaced, because the loop stops at index m_weaponsToShow.
        m_classesWeapons[p_class] = new List<ClassWeaponItem.ClassWeaponData>();

        // gets the top 3 weapons
        for (int i = 0; i < m_weaponsToShow && i < p_weapons.Count; i++)
        {
            // in case there are no weapons for this particular class
            if (i > 0 && p_weapons[i].ShotsFired == 0)
            {
                continue;
            }
            else
            {
                m_classesWeapons[p_class].Add(p_weapons[i]);
            }
        }
    }

    /// <summary>
    /// Copies one class's stored data into every widget. Both dictionary lookups index directly, so
    /// a class never passed to SetClassData makes the indexer throw.
    /// </summary>
    void ShowClassData(HeroClass p_class)
    {
        CareerStatsData data = m_classesData[p_class];
        if (data == null)
        {
            Debug.LogWarning("[ClassStatsView::ShowClassData] Hero class " + p_class.ToString() + " not found!");
            return;
        }

        // The lowercase class name builds both the sprite name and the localization key; Vanguard,
        // for example, gives sprite vanguard_tb and key item_vanguard_name.
        string classString = p_class.ToString().ToLower();
        m_classThumb.spriteName = classString + "_tb";
        m_className.text = NGUILocalization.Localize("item_" + classString + "_name");
        m_matchCount.text = data.ClassMatchCount.ToString();
        // The localized format string receives hours as argument 0 and minutes as argument 1.
        m_timePlayed.text = string.Format(NGUILocalization.Localize("career_timeformat"), data.Hours, data.Minutes);
        m_currentLevel.text = data.CurrentLevel.ToString();
        m_maxLevel.text = "/ " + data.MaxLevel.ToString();
        m_currentXP.text = data.CurrentXP.ToString();
        m_nextLevelXP.text = "/ " + data.NextLevelXP.ToString();
        // The fraction of the way to the next level: 160 XP of 500 gives 0.32. Both operands are
        // floats, so a NextLevelXP of zero yields a non-finite value rather than an exception.
        m_levelProgress.sliderValue = (float) data.CurrentXP / (float) data.NextLevelXP;
        // Rounded to one decimal place, so a ratio of 0.391 shows as 0.4.
        m_killDeathRatio.text = string.Format("{0:0.0}", data.KillDeathRatio);
        m_kills.text = data.Kills.ToString();
        m_deaths.text = data.Deaths.ToString();
        // PlayFrequency is read as a fraction: 0.4 becomes 40%.
        m_playFrequency.text = Mathf.RoundToInt(data.PlayFrequency * 100).ToString() + "%";
        m_skillPoints.text = data.SkillPoints.ToString();
        m_Loadout.text = data.Loadouts.ToString();

        // Loops over the data's medals rather than the slots, so surplus slots keep whatever they
        // showed for the previous class.
        for (int i = 0; i < data.Medals.Count; i++)
        {
            KeyValuePair<StatComponent.StatType, int> pair = data.Medals[i];
            m_medalsList[i].SetStat(pair.Key, pair.Value);
        }

        // Loops over the table's cells rather than the data entries.
        for (int i = 0; i < m_leftTable.getCellCount(); i++)
        {
            StatCellComponent comp = m_leftTable.getCell(i);
            comp.SetInfo(data.LeftTable[i].Key, data.LeftTable[i].Value);
        }

        for (int i = 0; i < m_rightTable.getCellCount(); i++)
        {
            StatCellComponent comp = m_rightTable.getCell(i);
            comp.SetInfo(data.RightTable[i].Key, data.RightTable[i].Value);
        }

        // weapon list
        int items = m_classesWeapons[p_class].Count;
        List<ClassWeaponItem> weaponObjects = new List<ClassWeaponItem>();

        foreach (Transform t in m_weaponsGrid.transform)
        {
            // Once enough rows are collected, further children are scheduled for destruction,
            // which Unity completes at the end of the frame. These rows sit at indexes of items or
            // higher, so the fill loop never touches them.
            if (weaponObjects.Count >= items)
            {
                Destroy(t.gameObject);
            }
            weaponObjects.Add(t.GetComponent<ClassWeaponItem>());
        }

        for (int i = 0; i < items; i++)
        {
            ClassWeaponItem item;
            if (i < weaponObjects.Count)
            {
                item = weaponObjects[i];
            }
            else
            {
                // Each clone gets an identity local transform under the grid so that the
                // reposition below places it.
                item = Instantiate(m_weaponTemplate) as ClassWeaponItem;
                item.transform.parent = m_weaponsGrid.transform;
                item.transform.localPosition = new Vector3(0f, 0f, 0f);
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // Only the first row, the top-sorted weapon, gets true as the second argument.
            item.SetData(m_classesWeapons[p_class][i], i == 0);
        }

        m_weaponsGrid.repositionNow = true;
    }

    void mockTest()
    {
        CareerStatsData data = new CareerStatsData();    
        data.MatchCount = 42;
        data.Hours = 1;
        data.Minutes = 55;
        data.CurrentLevel = 5;
        data.MaxLevel = 30;
        data.CurrentXP = 160;
        data.NextLevelXP = 500;
        data.Kills = 9;
        data.Deaths = 23;
        data.PlayFrequency = 0.4f;
        data.SkillPoints = 5;
        data.Loadouts = 8;
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.DoubleKill, 1));
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.KillAssist, 5));
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.KillStreak10, 0));
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.SaviorKills, 7));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.DoubleKill, 400));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.KillAssist, 250));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.LongRangeHeadShot, 100));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.SaviorKills, 100));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.DefenseKills, 400));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.KillAssist, 250));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.LongRangeHeadShot, 100));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.DoubleKill, 100));
        SetClassData(HeroClass.Vanguard, data, null, false);

        data = new CareerStatsData();    
        data.MatchCount = 13;
        data.Hours = 18;
        data.Minutes = 13;
        data.CurrentLevel = 6;
        data.MaxLevel = 30;
        data.CurrentXP = 570;
        data.NextLevelXP = 1000;
        data.Kills = 19;
        data.Deaths = 2;
        data.PlayFrequency = 0.9f;
        data.SkillPoints = 10;
        data.Loadouts = 11;
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.DoubleKill, 1));
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.KillAssist, 5));
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.KillStreak10, 0));
        data.Medals.Add(new KeyValuePair<StatComponent.StatType, int> (StatComponent.StatType.SaviorKills, 7));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.DoubleKill, 400));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.KillAssist, 250));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.LongRangeHeadShot, 100));
        data.LeftTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.SaviorKills, 100));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.DefenseKills, 400));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.KillAssist, 250));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.LongRangeHeadShot, 100));
        data.RightTable.Add(new KeyValuePair<StatComponent.StatType, int>(StatComponent.StatType.DoubleKill, 100));
        SetClassData(HeroClass.Marksman, data, null, false);

        ShowClassData(HeroClass.Vanguard);
    }
}
