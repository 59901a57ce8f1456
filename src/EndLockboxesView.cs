/*
 * Plays the sequence of lockbox cards on the end-of-match screen. Setup stores the card data and
 * must come before StartAnimation, which spawns the Advanced card. Each card reports back through
 * CardEnded, which spawns the next type until three cards are done. It then shows the Event card
 * if one was supplied, and finally reveals the finished elements. Unlocks go out through the
 * controller and come back through FinishedUnlocking. Event background textures are cached here
 * until a card can take them.
 */
using System.Collections.Generic;
using System.Linq;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using UnityEngine;

using com.branevia.ballistic.model.item.game;

public class EndLockboxesView : BallisticScreen
{


    [SerializeField]
    private UILabel m_matchPointsLabel;

    [SerializeField]
    private LockboxCardComponent m_defaultCard;

    [SerializeField]
    private LockboxCardComponent m_eventCard;

    [SerializeField]
    private Vector3 m_offscreenPosition;

    [SerializeField]
    private Vector3 m_parentFinalPosition;

    [SerializeField]
    private GameObject m_cardsParent;

    [SerializeField]
    private Vector3[] m_cardPositions;

    [SerializeField]
    private float m_tweenTime;

    [SerializeField]
    private GameObject[] m_finishedElements;

	private int m_pointsThisMatch;

	private Dictionary<LockboxType, LockboxCardInfo> m_cardInfos;

    private List<LockboxCardComponent> m_cards;

    private int m_currentCard;

    private LockboxCardComponent m_lastCard;

    private bool m_finished;

    private bool m_hasEventLockbox;
    private bool m_finishedEventLockbox;

	private Texture m_dynamicTopBgCache;
	private Texture m_dynamicBottomBgCache;

    private LockboxCardComponent m_cardWaitingForTextures;

	public bool Test;

	protected EndLockboxesController m_controller
	{
		get
		{
			return base.m_controller as EndLockboxesController;
		}
	}

	public void Setup(Dictionary<LockboxType, LockboxCardInfo> p_cards, int p_pointsThisMatch)
	{
        m_cardInfos = p_cards;
        m_hasEventLockbox = p_cards.ContainsKey(LockboxType.Event);


		m_pointsThisMatch = p_pointsThisMatch;

		m_matchPointsLabel.text = m_pointsThisMatch.ToString();

        m_cards = new List<LockboxCardComponent>();
    }

	public void SetDynamicBgTop(Texture p_top)
	{
		m_dynamicTopBgCache = p_top;
     

		// A card that asked for textures before they arrived receives each one as it loads; cached
		// copies serve cards created later.
		if(m_cardWaitingForTextures != null)
		{
			m_cardWaitingForTextures.SetBackgroundTextures(p_top, null);
		}
	}

	public void SetDynamicBgBottom(Texture p_bottom)
	{
        m_dynamicBottomBgCache = p_bottom;

		if(m_cardWaitingForTextures != null)
		{
			m_cardWaitingForTextures.SetBackgroundTextures(null, p_bottom);
		}
	}

	public void SetWaitingForDynamicTextures(LockboxCardComponent p_card)
	{
		m_cardWaitingForTextures = p_card;
	}

    public void StartAnimation()
    {
        m_finished = false;

        CreateCard(LockboxType.Advanced, m_cardInfos[LockboxType.Advanced]);
    }

    public void CreateCard(LockboxType p_type, LockboxCardInfo p_info)
    {
        // Trace: card 0 (Advanced) goes to slot 1. When card 1 (Elite) is created, the previous
        // card slides to slot 0 and the new one takes slot 1. Card 2 goes to slot 2, and the Event
        // card, created after three cards, goes to slot 3, so m_cardPositions needs four entries.
        if (m_lastCard != null && m_currentCard == 1)
        {
            m_lastCard.MoveCard(m_cardPositions[0], m_tweenTime/2);
        }

        LockboxCardComponent card = null;
        
        if (p_type != LockboxType.Event)
        {
            card = Instantiate(m_defaultCard, m_offscreenPosition, Quaternion.identity) as LockboxCardComponent;
        }
        else
        {
            card = Instantiate(m_eventCard, m_offscreenPosition, Quaternion.identity) as LockboxCardComponent;
        }

        // Clones are parented and scaled like the default card template so they sit in the same UI
        // space.
        card.transform.parent = m_defaultCard.transform.parent;
        card.transform.localScale = m_defaultCard.transform.localScale;
        card.transform.localPosition = m_offscreenPosition;
        card.SetupCard(this, p_type, p_info);

		if(p_type == LockboxType.Event)
		{
			// Cached textures may still be null here; in that case the card registers itself to
			// receive them later.
			card.SetBackgroundTextures(m_dynamicTopBgCache, m_dynamicBottomBgCache);
		}

        if (m_currentCard < 2)
        {
            card.AnimateCard(m_cardPositions[1], m_tweenTime);
        }
        else
        {
            if (p_type != LockboxType.Event)
            {
                card.AnimateCard(m_cardPositions[2], m_tweenTime);
            }
            else
            {
                card.AnimateCard(m_cardPositions[3], m_tweenTime);
            }

        }

        card.gameObject.SetActive(true);
        m_cards.Add(card);

        m_lastCard = card;
    }

    public void CardEnded(LockboxCardComponent p_card)
    {
        m_currentCard++;

        if (m_currentCard < 3)
        {
            // The next type is the previous card's type plus one, so this relies on Advanced,
            // Elite and Legendary being consecutive enum values.
            var nextType = (LockboxType)m_lastCard.CardType + 1;
            CreateCard(nextType, m_cardInfos[nextType]);
        }
        else
        {
            if (m_hasEventLockbox && !m_finishedEventLockbox)
            {
                ShowEventLockbox();
            }
            else
            {
                Finished();
            }
        }
    }

    public void EventCardEnded()
    {
        // This is set before the event card's CardEnded call, so that call ends the sequence
        // instead of showing the event card again.
        m_finishedEventLockbox = true;
    }

    public void CardUnlocked(LockboxCardComponent p_card)
    {
        Debug.Log("CardUnlocked");
        m_controller.Unlock(p_card.LockboxItem);
    }

	public void FinishedUnlocking()
	{
		Debug.Log("FinishedUnlocking");
		// While cards are still running, a zero-duration AnimateCard continues the current card's
		// Unlocking step; once all are done, the cards just refresh from the wallet.
		if(!m_finished)
		{
			m_lastCard.AnimateCard(Vector3.zero, 0);
		}
		else
		{
			UpdateCards();
		}
	}

	private void UpdateCards()
	{
		for (int i = 0; i < m_cards.Count; i++)
		{
			m_cards[i].UpdateInfo();
		}
	}

    /// <summary>
    /// Builds card data with null items so the sequence can run without a match; Update starts it
    /// when Test is set to true.
    /// </summary>
    private void TestCards()
    {
        Dictionary<LockboxType, LockboxCardInfo> cardInfos = new Dictionary<LockboxType, LockboxCardInfo>();

        LockboxCardInfo info = new LockboxCardInfo(10, 1000, 5, 350, null);

        cardInfos.Add(LockboxType.Advanced, info);

        info = new LockboxCardInfo(10, 1000, 5, 90, null);
        cardInfos.Add(LockboxType.Elite, info);
        cardInfos.Add(LockboxType.Legendary, info);
        cardInfos.Add(LockboxType.Event, info);

        Setup(cardInfos, 1);

        StartAnimation();
    }

    private void ShowEventLockbox()
    {
        var movePanel = UITweener.Begin<TweenPosition>(m_cardsParent, m_tweenTime);

        var currentPosition = m_cardsParent.transform.localPosition;
        movePanel.from = currentPosition;
        // Only the x position of the card parent moves toward m_parentFinalPosition, over half the
        // tween time, to make room for the event card.
        movePanel.to = new Vector3(m_parentFinalPosition.x, currentPosition.y, currentPosition.z);
        movePanel.duration = m_tweenTime / 2;
        
        CreateCard(LockboxType.Event, m_cardInfos[LockboxType.Event]);
    }

    private void Finished()
    {
        for (int i = 0; i < m_finishedElements.Length; i++)
        {
            m_finishedElements[i].SetActive(true);
        }

        for (int i = 0; i < m_cards.Count; i++)
        {
            m_cards[i].AllCardsFinished();
        }

        m_finished = true;
    }

    public void Buy(LockboxGameItem p_item)
    {
        m_controller.Buy(p_item);
    }

    private void Continue()
    {
		QCApplication.Instance.UI.OnBoarding.FirstClassLevelUp.Show();
    }

	private void Update()
	{
		if(Test)
		{
			Test = false;
			TestCards();
		}
	}
}
