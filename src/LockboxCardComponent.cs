/*
 * Animates one lockbox card through a small step machine. SetupCard computes the starting score
 * and how many unlocks are owed. AnimateCard slides the card in, FinishedMovement starts the
 * count, and the AnimateScore coroutine fills the bar. Reaching the needed score calls Unlock,
 * which hands off to the view. The next AnimateCard call, in the Unlocking step, refills the bar
 * for another unlock or the leftover balance. Otherwise FinishCard reports to the view.
 */
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.platform;
using UnityEngine;

public class LockboxCardComponent : MonoBehaviour
{
    private EndLockboxesView m_view;

    //Components

    [SerializeField]
    private UILabel m_nameLabel;

    [SerializeField]
    private GameObject[] m_lockboxTypes;

    [SerializeField]
    private UILabel m_currentScoreLabel;

    [SerializeField]
    private UILabel m_neededScoreLabel;

    [SerializeField]
    private UILabel m_bpPriceLabel;

    [SerializeField]
    private UISlider m_progressBar;

    [SerializeField]
    private float m_scoreCountSpeed;

    [SerializeField]
    private GameObject[] m_finishedElements;

    [SerializeField]
    private float m_pauseBeforeNextCard;

    [SerializeField]
    private GameObject m_unlocked;

    [SerializeField]
    private float m_timeToWaitForUnlockAnimation;

    [SerializeField]
    private UITexture m_dynamicBgTop;

	[SerializeField]
	private UITexture m_dynamicBgBottom;

	//Properties

	public LockboxGameItem LockboxItem { get; set; }

	public LockboxCardComponent()
	{
	}

	public LockboxType CardType
	{
        get
		{
			return m_type;
		}
	}

    private LockboxType m_type;

    private int m_startingScore;

    private int m_neededScore;

    private int m_scoreUntilUnlock;

    private int m_bpPrice;

    private int m_pointsReceived;
    /// <summary>
    /// Only None and Unlocking lead to action in AnimateCard, and only Appearing leads to action in
    /// FinishedMovement.
    /// </summary>
    public enum UnlockStep
    {
        None,
        Appearing,
        FillingBar,
        Unlocking,
        Ending
    }
    private UnlockStep m_currentStep;

    private int m_numUnlocks;
    private int m_currentUnlock;

    public void SetupCard(EndLockboxesView p_view, LockboxType p_type, LockboxCardInfo p_info)
    {
        m_view = p_view;

        m_type = p_type;

        m_startingScore = p_info.CurrentScore;
        m_neededScore = p_info.NeededScore;
        m_pointsReceived = p_info.PointsReceived;

        m_scoreUntilUnlock = m_neededScore - m_startingScore;

		int startingUnlocks = 0;

		// Example: a balance of 250 against a need of 100 gives -150, so the bar starts empty, one
		// full bar is needed, and 250 / 100 = 2 unlocks are already owed.
		if(m_scoreUntilUnlock < 0)
        {
            m_startingScore = 0;

            m_scoreUntilUnlock = m_neededScore;

			startingUnlocks = p_info.CurrentScore / p_info.NeededScore;
        }

		if(p_info.Item != null)
		{
			SetBPPrice((int)p_info.Item.GetEarlyUnlockBpPrice());
			LockboxItem = p_info.Item;
		}

        m_currentScoreLabel.text = m_startingScore.ToString();
        m_neededScoreLabel.text = " / " + m_neededScore.ToString();

        SetScore(m_startingScore);

		// Unlocks from this match count only when the total strictly exceeds the need: a start of
		// 80 plus 50 gained, against 100, gives 130 / 100 = 1, while 80 plus 20 gives none here.
		if(m_startingScore + m_pointsReceived > m_neededScore)
		{
			m_numUnlocks = (m_startingScore + m_pointsReceived) / m_neededScore;
		}

		m_numUnlocks += startingUnlocks;

        for (int i = 0; i < m_lockboxTypes.Length; i++)
        {
            // The object at index i is shown when the type's integer value equals i + 1. The Event
            // card also shows the first object and takes its name from the current event.
            m_lockboxTypes[i].SetActive((i + 1) == (int)p_type);
        }

        if (m_type == LockboxType.Event)
        {
            m_lockboxTypes[0].SetActive(true);
            m_nameLabel.text = NGUILocalization.Localize(SeasonManager.Instance.GetCurrentEventName() + "_lockbox");
        }

        SetScore(m_startingScore);
    }

	private void SetWaitingForTextures()
	{
        m_view.SetWaitingForDynamicTextures(this);
	}

	public void SetBackgroundTextures(Texture p_top, Texture p_bottom)
	{
		// If either texture is missing, the card registers with the view and leaves its
		// backgrounds as they are.
		if(p_top == null || p_bottom == null)
		{
            SetWaitingForTextures();
            return;
		}

		if(m_dynamicBgTop != null)
		{
			m_dynamicBgTop.mainTexture = p_top;
		}

		if(m_dynamicBgBottom != null)
		{
			m_dynamicBgBottom.mainTexture = p_bottom;
		}
	}

    public void SetBPPrice(int p_price)
    {
        m_bpPrice = p_price;

        if(m_bpPriceLabel != null)
        {
            m_bpPriceLabel.text = m_bpPrice.ToString();
        }
    }

    public void AnimateCard(Vector3 p_endPos, float p_duration)
    {
        // Stops any running count and hides the unlocked marker before acting on the current step.
        StopAllCoroutines();

        if(m_unlocked.activeSelf) m_unlocked.SetActive(false);

        switch (m_currentStep)
        {
            case UnlockStep.None:
                m_currentStep = UnlockStep.Appearing;
                MoveCard(p_endPos, p_duration);
                break;
            case UnlockStep.Unlocking:

				m_startingScore = 0;

				int pointCount = 0;

				// Example: with 2 unlocks owed, after the first unlock the bar refills by the full
				// need. After the last unlock it counts up to the remaining wallet balance, and a
				// zero balance ends the card.
				if(m_currentUnlock < m_numUnlocks)
				{
					pointCount = m_neededScore;
				}
				else
				{
					pointCount = (int)com.branevia.platform.UserProfile.Instance.UserData.Wallet.GetCurrency(LockboxItem.CurrencyType);
				}

				SetScore(0);

				if(pointCount > 0)
				{
					AddPoints(pointCount);
				}
				else
				{
					FinishCard();
				}
				

                break;
        }

    }
	

    public void MoveCard(Vector3 p_endPos, float p_duration)
    {
        var move = UITweener.Begin<TweenPosition>(gameObject, p_duration);
        move.from = transform.localPosition;
        move.to = p_endPos;
        move.duration = p_duration;
        // When the tween completes, it calls FinishedMovement on this object by name.
        move.callWhenFinished = "FinishedMovement";
        move.eventReceiver = gameObject;
    }

    private void FinishedMovement()
    {
        switch (m_currentStep)
        {
            case UnlockStep.Appearing:

                // With no unlocks owed, the bar fills by the match points; otherwise it fills only
                // up to the unlock threshold.
                if (m_numUnlocks == 0)
                {
                    AddPoints(m_pointsReceived);
                }
                else
                {
                    AddPoints(m_scoreUntilUnlock);
                }

                break;
        }
    }

    private void AddPoints(int p_points)
    {
        m_currentStep = UnlockStep.FillingBar;
        StopAllCoroutines();
        StartCoroutine(AnimateScore(p_points));
    }

    private void SetScore(float p_score)
    {
        m_progressBar.sliderValue = p_score / m_neededScore;
        m_currentScoreLabel.text = Mathf.RoundToInt(p_score).ToString();
    }

    private IEnumerator AnimateScore(int p_points)
    {
        float currentScore = m_startingScore;
        float newTotal = p_points + currentScore;
        while (currentScore < newTotal)
        {
            SetScore(currentScore);
            // The score rises by m_scoreCountSpeed per second and is clamped so it ends exactly at
            // the target.
            currentScore += m_scoreCountSpeed * Time.deltaTime;
            currentScore = Mathf.Clamp(currentScore, 0, newTotal);
            yield return null;
        }

        SetScore(newTotal);

        // After an unlock, the card waits in the Unlocking step until the view calls AnimateCard
        // again.
        if (currentScore >= m_neededScore)
        {
            m_unlocked.SetActive(true);
            yield return new WaitForSeconds(m_timeToWaitForUnlockAnimation);
            Unlock();
        }
        else
        {
            yield return new WaitForSeconds(m_pauseBeforeNextCard);
            FinishCard();
        }
    }

    private void Unlock()
    {
        m_currentStep = UnlockStep.Unlocking;
		// The next AnimateCard compares this counter with m_numUnlocks to choose between another
		// full bar and the leftover balance.
		m_currentUnlock++;
        m_view.CardUnlocked(this);
    }

    private void FinishCard()
    {
        m_currentStep = UnlockStep.Ending;

        if (m_type == LockboxType.Event)
        {
            m_view.EventCardEnded();
        }

        m_view.CardEnded(this);
    }

    public void AllCardsFinished()
    {
        SetBPPrice((int)LockboxItem.GetEarlyUnlockBpPrice());

        for (int i = 0; i < m_finishedElements.Length; i++)
        {
            if (m_finishedElements[i] != null)
            {
                m_finishedElements[i].SetActive(true);
            }
        }
    }

	public void UpdateInfo()
	{
		SetBPPrice((int)LockboxItem.GetEarlyUnlockBpPrice());
		// Shows the live wallet balance after unlocks or purchases.
		SetScore((int)com.branevia.platform.UserProfile.Instance.UserData.Wallet.GetCurrency(LockboxItem.CurrencyType));
	}

    public void Buy()
    {
        m_view.Buy(LockboxItem);
    }
}
