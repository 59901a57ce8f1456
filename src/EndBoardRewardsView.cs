/*
 * Plays the end-of-match reward cards by reusing three card objects as a sliding page. Each Next
 * call asks the controller to fill one card and tweens the cards along the midway points, and
 * every fourth step sends all cards out and starts a new page. Tween callbacks and card events
 * come back through TweenFinished, SetCardCallOutFinished and CardEnded, which call Next again, so
 * m_index, m_step and the page-change flags are shared state that must advance in that order. Once
 * m_index reaches the display count, cards that are not visible are hidden and the
 * click-to-continue control is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.hero;
using System.Linq;

public class EndBoardRewardsView : BallisticScreen
{
    public Vector3 StartWaypoint;
    public Vector3 EndWaypoint;
    /// <summary>
    /// IterateStep reads indexes 0 to 4, so at least five points are needed. Each step moves the
    /// cards already placed back one point, and the new card lands at point step + 2.
    /// </summary>
    public List<Vector3> MidWayPoints;
    public List<RewardCardComponent> Cards;
    public TweenPosition DefaultTween;
    public float BarFillSpeed = 0.5f;
    public float DefaultTweenDelay = 0.25f;
    public List<Texture> HeroTextures;
    public float TimeIncreaseWhenCardsExit;
    public GameObject ClickToContinue;
    public Collider ClickToContinueCollider;
    public AudioClip LevelUpBarSound;

    [SerializeField]
    private int m_numberOfCardsToDisplay = 10;
    /// <summary>
    /// m_index counts the cards filled so far and is passed to the controller as the reward index.
    /// </summary>
    private int m_index;
    private int m_step;

    /// <summary>
    /// NextPage sets this while cards are leaving. TweenFinished then waits for m_canStartAgain,
    /// which the third card's call-out sets.
    /// </summary>
    private bool m_changingPage;
    private Dictionary<HeroClass, Texture> m_heroTextures;
    private bool m_canStartAgain;

    protected EndBoardRewardsController m_controller
    {
        get { return base.m_controller as EndBoardRewardsController; }
    }

    protected override void Awake()
    {
        base.Awake();

        if (null == DefaultTween)
        {
            DefaultTween = gameObject.GetComponent<TweenPosition>();
        }

        foreach (RewardCardComponent rewardCard in Cards)
        {
            rewardCard.transform.localPosition = StartWaypoint;
        }

        CreateTextureDictionary();
    }

    private void CreateTextureDictionary()
    {
        m_heroTextures = new Dictionary<HeroClass, Texture>();

        foreach (Texture texture in HeroTextures)
        {
            // Texture names must match a HeroClass name, ignoring case. Enum.Parse throws on any
            // other name, and Add throws if two textures parse to the same class.
            m_heroTextures.Add((HeroClass)System.Enum.Parse(typeof(HeroClass), texture.name, true), texture);
        }
    }


    public void SetupCards(int p_numberOfCardsToDisplay)
    {
        m_numberOfCardsToDisplay = p_numberOfCardsToDisplay;
    }

    /// <summary>
    /// Example with 4 cards: three calls fill indexes 0, 1 and 2. The fourth runs step 3 and
    /// changes page without filling. The page change calls Next again to fill index 3 on Cards[0],
    /// and the next call finds m_index at 4 and finishes.
    /// </summary>
    public void Next()
    {
        if (m_index < m_numberOfCardsToDisplay)
        {
            IterateStep();
        }
        else
        {
            Finish();
        }
    }

    /// <summary>
    /// Only steps 0 to 2 increment m_index, so a page holds three cards and Cards needs at least
    /// three entries.
    /// </summary>
    public void IterateStep()
    {
        switch (m_step)
        {
            case 0: // Starting
                m_controller.FillCard(Cards[0], m_index);
                StartTween(Cards[0], MidWayPoints[2]);
                Cards[0].CallIn();
                Cards[0].SetForAnimation(true);

                m_step++;
                m_index++;
                break;
            case 1: // moving forward 1 space
                m_controller.FillCard(Cards[1], m_index);
                StartTween(Cards[0], MidWayPoints[1]);
                StartTween(Cards[1], MidWayPoints[3]);
                Cards[1].CallIn();
                Cards[1].SetForAnimation(true);

                m_step++;
                m_index++;
                break;
            case 2: // filling 1 space
                m_controller.FillCard(Cards[2], m_index);
                StartTween(Cards[0], MidWayPoints[0]);
                StartTween(Cards[1], MidWayPoints[2]);
                StartTween(Cards[2], MidWayPoints[4]);
                Cards[2].CallIn();
                Cards[2].SetForAnimation(true);

                m_step++;
                m_index++;
                break;
            case 3: // transition to next page
                NextPage();

                m_step = 0;
                break;
        }
    }

    /// <summary>
    /// Restarts a position tween from the card's current local position. It copies curve, method
    /// and finish callback from DefaultTween, so every card tween reports to the same receiver. A
    /// p_time of 0 keeps the default duration.
    /// </summary>
    public void StartTween(RewardCardComponent p_card, Vector3 p_endPos, float p_delay = 0, float p_time = 0)
    {
        TweenPosition tween = UITweener.Begin<TweenPosition>(p_card.gameObject, DefaultTween.duration);
        tween.from = p_card.transform.localPosition;
        tween.to = p_endPos;
        tween.animationCurve = DefaultTween.animationCurve;
        tween.callWhenFinished = DefaultTween.callWhenFinished;
        tween.eventReceiver = DefaultTween.eventReceiver;
        if (p_time != 0)
        {
            tween.duration = p_time;
        }
        else
        {
            tween.duration = DefaultTween.duration;
        }
        tween.method = DefaultTween.method;
        tween.delay = p_delay;
    }

    /// <summary>
    /// Chains the page exit one card at a time. Each finished call-out sends the next card out at
    /// full duration and parks the finished card back at StartWaypoint. The third card's finish
    /// allows the next page to start.
    /// </summary>
    public void SetCardCallOutFinished(RewardCardComponent p_card)
    {
        if (p_card == Cards[0]) // Was the first? call second
        {
            StartTween(Cards[1], EndWaypoint, 0, DefaultTween.duration);
            Cards[1].CallOut();
            Cards[0].transform.localPosition = StartWaypoint;
        }

        if (p_card == Cards[1]) // Was the second? call third
        {
            StartTween(Cards[2], EndWaypoint, 0, DefaultTween.duration);
            Cards[2].CallOut();
            Cards[1].transform.localPosition = StartWaypoint;
        }

        if (p_card == Cards[2]) // Was the last? call first
        {
            m_canStartAgain = true;
            Cards[2].transform.localPosition = StartWaypoint;
            TweenFinished();
        }
    }

    /// <summary>
    /// By the time a tween finishes, m_step has already been incremented, so m_step - 1 is the card
    /// just placed; after step 1, for example, Cards[1] starts animating. During a page change,
    /// both flags are cleared before Next, so later callbacks take the first branch.
    /// </summary>
    public void TweenFinished()
    {
        if (!m_changingPage && (m_step <= Cards.Count))
        {
            Cards[m_step - 1].StartCardAnimation();
        }
        else if (m_changingPage && m_canStartAgain)
        {
            m_changingPage = false;
            m_canStartAgain = false;
            Next();
        }
    }

    public void NextPage()
    {
        m_changingPage = true;
        // Only the first card leaves at half the default duration. The others follow through
        // SetCardCallOutFinished.
        StartTween(Cards[0], EndWaypoint, 0, DefaultTween.duration / 2);
        Cards[0].CallOut();
    }

    public void CardEnded()
    {
        Next();
    }

    public void FillBogusCard(RewardCardComponent p_card, HeroClass p_class = HeroClass.Berserker, int p_earnedXp = 1000, float p_previousXpPercent = 0.2f, float p_earnedXpPercent = 1.0f, float p_newLevelPercent = 0.5f)
    {
        p_card.StartCard(
            p_view: this,
            p_className: NGUILocalization.Localize("item_" + p_class.ToString().ToLower() + "_name"),
            p_earnedXp: p_earnedXp,
            p_previousXpPercent: p_previousXpPercent,
            p_earnedXpPercent: p_earnedXpPercent,
            p_classIcon: m_heroTextures[p_class],
            p_newLevelPercent: p_newLevelPercent,
            p_barFillSpeed: BarFillSpeed);
    }

    /// <summary>
    /// The class name is localized from the key item_&lt;class in lower case&gt;_name. The icon
    /// lookup throws if no texture was registered for p_class.
    /// </summary>
    public void FillCard(RewardCardComponent p_card, HeroClass p_class, int p_earnedXp, float p_previousXpPercent, float p_earnedXpPercent, float p_newLevelPercent, int p_level, int p_nextLevel, int p_xp = 0)
    {
        p_card.StartCard(
            p_view: this,
            p_className: NGUILocalization.Localize("item_" + p_class.ToString().ToLower() + "_name"),
            p_earnedXp: p_earnedXp,
            p_previousXpPercent: p_previousXpPercent,
            p_earnedXpPercent: p_earnedXpPercent,
            p_classIcon: m_heroTextures[p_class],
            p_newLevelPercent: p_newLevelPercent,
            p_barFillSpeed: BarFillSpeed,
            p_level: p_level,
            p_nextLevel: p_nextLevel,
            p_xp: p_xp);
    }

    public void Finish()
    {
        ClearNotShownCards();
        ClickToContinue.SetActive(true);
        ClickToContinueCollider.enabled = true;
    }

    /// <summary>
    /// A card whose UIPanel alpha is still 0 is not visible, so it is deactivated before the
    /// continue prompt appears.
    /// </summary>
    private void ClearNotShownCards()
    {
        for (int i = 0; i < Cards.Count; i++)
        {
            if (Cards[i].GetComponent<UIPanel>().alpha == 0)
            {
                Cards[i].gameObject.SetActive(false);
            }
        }
    }

    public void Continue()
    {
        m_controller.Continue();
    }

    public void StartBarSound()
    {
        // Loops the level-up clip on the attached AudioSource until StopBarSound is called.
        audio.loop = true;
        audio.clip = LevelUpBarSound;
        audio.Play();
    }

    public void StopBarSound()
    {
        audio.Stop();
    }

}
