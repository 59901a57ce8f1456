using System.Collections;
using UnityEngine;

/// <summary>
/// End-of-match card for one class: shows earned XP and animates the bar level by level from the
/// stored level up to the reached one.
/// </summary>
public class RewardCardComponent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_callCardIn;
    [SerializeField]
    private GameObject m_callCardOut;
    [SerializeField]
    private GameObject m_animateLevelUpCallIn;
    [SerializeField]
    private UILabel m_className;
    [SerializeField]
    private UILabel m_earnedXP;
    [SerializeField]
    private UILabel m_earnedXPMaxLevel;
    [SerializeField]
    private UILabel m_storedXPMaxLevel;
    [SerializeField]
    private Renderer m_classIcon;
    [SerializeField]
    private UISlider m_previousXpScroll;
    [SerializeField]
    private UISlider m_newXPScroll;
    [SerializeField]
    private UILabel m_previousLevelLabel;
    [SerializeField]
    private UILabel m_nextLevelLabel;

    private bool m_stopCurrent;
    private bool m_shouldAnimate;
    private bool m_canAnimateNextLevelBar = false;
    private float m_earnedXpPercent;
    private float m_newLevelPercent;
    private float m_barFillSpeed;

    [SerializeField]
    private EndBoardRewardsView m_view;

    private int m_level = 0;
    private int m_nextLevel;

    [SerializeField]
    private GameObject m_goMaxLevel;
    [SerializeField]
    private GameObject m_goNotMaxLevel;

    /// <summary>
    /// Percents are slider values in 0..1. Level 30 is treated as the cap: the max-level widgets
    /// show stored plus earned XP instead of the bar.
    /// </summary>
    public void StartCard(EndBoardRewardsView p_view, string p_className, int p_earnedXp, float p_previousXpPercent,
        float p_earnedXpPercent, Texture p_classIcon, float p_newLevelPercent, float p_barFillSpeed = 0.5f, int p_level = 0, int p_nextLevel = 0, int p_xp = 0)
    {
        m_view = p_view;

        m_className.text = p_className;
        m_earnedXP.text = "+ " + p_earnedXp.ToString() + " XP";
        m_earnedXPMaxLevel.text = "+ " + p_earnedXp;
        m_storedXPMaxLevel.text = (p_earnedXp + p_xp).ToString();
        m_previousXpScroll.sliderValue = p_previousXpPercent;
        m_newXPScroll.sliderValue = p_previousXpPercent;
        m_classIcon.material.SetTexture("_MainTex", p_classIcon);

        m_earnedXpPercent = p_earnedXpPercent;
        m_newLevelPercent = p_newLevelPercent;
        m_barFillSpeed = p_barFillSpeed;
        m_canAnimateNextLevelBar = false;

        m_previousLevelLabel.text = p_level.ToString();
        m_nextLevelLabel.text = (p_level + 1).ToString();

        if (p_level != 30)
        {
            m_goMaxLevel.SetActive(false);
            m_goNotMaxLevel.SetActive(true);

            // Shows the level after the stored one, where the bar starts.
            m_nextLevelLabel.text = (p_level + 1).ToString();
        }
        else
        {
            m_goMaxLevel.SetActive(true);
            m_goNotMaxLevel.SetActive(false);

            m_nextLevelLabel.text = string.Empty;
        }


        // Stored last; the animation routine walks from m_level up to m_nextLevel inclusive.
        m_level = p_level;
        m_nextLevel = p_nextLevel;

    }

    public void SetForAnimation(bool p_shouldAnimate)
    {
        m_shouldAnimate = p_shouldAnimate;
    }

    /// <summary>
    /// Runs only once per SetForAnimation(true); the routine clears the flag so a repeated call
    /// does nothing.
    /// </summary>
    public void StartCardAnimation()
    {
        if (!m_shouldAnimate)
        {
            return;
        }
        
        StartCoroutine(AnimateCardRoutine(m_earnedXpPercent, m_newLevelPercent));

    }

    public void CallOut()
    {
        m_callCardOut.SendMessage("OnClick");
    }

    public void CallIn()
    {
        m_callCardIn.SendMessage("OnClick");
    }

    /// <summary>
    /// Called when the level-up animation ends; releases the routine waiting before the next bar
    /// fill.
    /// </summary>
    public void RewardsAnimationFinished()
    {
        m_canAnimateNextLevelBar = true;
    }

    public void CallOutFinished()
    {
        m_view.SetCardCallOutFinished(this);
    }

    /// <summary>
    /// Example: level 5 at 0.4 reaching level 7 at 0.3 fills 0.4 to 1, then 0 to 1 for level 6,
    /// then 0 to 0.3 for level 7, with a level-up animation after each full bar.
    /// </summary>
    private IEnumerator AnimateCardRoutine(float p_earnedFinalPercent, float p_newLevelPercent)
    {
        m_shouldAnimate = false;

        //How far from Current XP to New XP
        float timer = 0f;

        int currentBaseLevel = m_level;
        while (currentBaseLevel <= m_nextLevel)
        {

            //While we are not on max (Last parse) level, we need to fill the whole bar, otherwise just fill it to the required level
            float currentLevelSliderPercent = currentBaseLevel < m_nextLevel ? 1f : p_newLevelPercent;
            // A target under 0.001 is snapped to 0 so the fill loop below is skipped instead of
            // crawling toward a near-zero value.
            if (currentLevelSliderPercent < 0.001f)
            {
                currentLevelSliderPercent = 0f;
            }

            //Update labels for new Level
            m_previousLevelLabel.text = currentBaseLevel.ToString();

            if (currentBaseLevel == 30)
            {
                m_nextLevelLabel.text = string.Empty;
            }
            else
            {
                m_nextLevelLabel.text = (currentBaseLevel + 1).ToString();
            }

            timer = 0f;

            //If we are on the final level we need to fill differently since we won't count from 0 to desired percentage, but from previous percentage to desired percentage
            float previousBarRatio;

            // Only levels after the first start from an empty bar; the first continues from the
            // stored percent.
            if (currentBaseLevel > m_level)
            {
                //Fill the previous percentage with 0, since we will fill it pretending it was the first time
                //so we jump from 0 to the currentLevelSliderPercent percentage
                m_newXPScroll.sliderValue = 0f;
                m_previousXpScroll.sliderValue = 0f;
                previousBarRatio = 0f;
            }


            //Store the previous percentage
            previousBarRatio = m_newXPScroll.sliderValue;

            //Sound for when bar animates (And stops)
            m_view.StartBarSound();

            // Lerp reaches the target when timer * m_barFillSpeed hits 1, e.g. 2 seconds at the
            // default speed of 0.5. A target not above the current value skips the fill.
            while (currentLevelSliderPercent > m_newXPScroll.sliderValue)
            {

                //Tween our xp so we can actually see it fill.
                m_newXPScroll.sliderValue = Mathf.Lerp(previousBarRatio, currentLevelSliderPercent, timer * m_barFillSpeed);

                timer += Time.deltaTime;
                yield return null;
            }

            //Sound for when bar animates (And stops)
            m_view.StopBarSound();

            //If we are not yet at the target level, we need to increase Level
            if (currentBaseLevel < m_nextLevel)
            {
                // Blocks until RewardsAnimationFinished is called; without that call the routine
                // never ends and CardEnded is never reached.
                m_animateLevelUpCallIn.SendMessage("OnClick");

                //Wait until we can increase XP bar
                while (!m_canAnimateNextLevelBar)
                {
                    yield return null;
                }

                // Reset so the next level waits for its own animation.
                m_canAnimateNextLevelBar = false;
            }

            //Update current Level so we check if we are not yet at our desired level.
            //If we are then procedure goes for the next iteration
            currentBaseLevel++;
        }

        //If we are at max level, wait one second more because of the circular fill animation of the experience bar
        if (m_level == 30)
        {
            // Checks the starting level, not the level reached.
            yield return new WaitForSeconds(1);
        }
        
		// Tells the view this card is done so it can continue.
		m_view.CardEnded();
        yield return null;
    }


}
