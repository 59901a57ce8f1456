/*
 * Animates an XP card. StartCard fills the labels, class icon and both bars. StartCardAnimation
 * then runs a coroutine that grows the new-XP bar, plays a full bar for each extra level gained,
 * and fills to the new level's percent. The owning XPTransferCardModal gets bar sound start and
 * stop calls and OnCardEnded at the end, and RewardsAnimationFinished gates the extra bars.
 */
using UnityEngine;
using System.Collections;

public class XPCardComponent : MonoBehaviour {

	[SerializeField] private GameObject				m_callCardIn;
	[SerializeField] private GameObject				m_callCardOut;
	
	[SerializeField] private GameObject				m_animateLevelUpCallIn;

	[SerializeField] private UILabel				m_className;
	[SerializeField] private UILabel				m_earnedXP;
	[SerializeField] private Renderer				m_classIcon;
	
	[SerializeField] private UISlider 				m_previousXpScroll;
	[SerializeField] private UISlider 				m_newXPScroll;

	[SerializeField] private UILabel 				m_previousLevelLabel;
	[SerializeField] private UILabel 				m_nextLevelLabel;

	private int 		m_levelUp;
	private bool		m_stopCurrent;
	private bool		m_shouldAnimate;
	private bool		m_canAnimateNextLevelBar;
	
	private float 		m_earnedXpPercent;
	private float 		m_newLevelPercent;
	private float		m_barFillSpeed;

	[SerializeField] private XPTransferCardModal m_view;

	private int 		m_level;

	public void StartCard(XPTransferCardModal p_view, string p_className, int p_earnedXp,
	                      float p_previousXpPercent, float p_earnedXpPercent, Texture p_classIcon, int p_levelUp,
	                      float p_newLevelPercent, float p_barFillSpeed = 0.5f, int p_level = 0)
	{
		m_view = p_view;
		m_className.text = p_className;
		m_earnedXP.text = "+ " + p_earnedXp + " XP";
		
		// Both bars start at the previous percent; the animation grows only the new-XP bar from
		// there.
		m_previousXpScroll.sliderValue = p_previousXpPercent;
		m_newXPScroll.sliderValue = p_previousXpPercent;
		
		m_classIcon.material.SetTexture ("_MainTex", p_classIcon);
		
		m_levelUp = p_levelUp;
		
		m_earnedXpPercent = p_earnedXpPercent;
		m_newLevelPercent = p_newLevelPercent;
		m_barFillSpeed = p_barFillSpeed;
			
		m_canAnimateNextLevelBar = false;
		m_previousLevelLabel.text = p_level.ToString();

		// Level 30 has no next level, so its next label stays empty.
		if (p_level != 30) m_nextLevelLabel.text = (p_level+1).ToString();
		else m_nextLevelLabel.text = string.Empty;

		m_level = p_level;
	}

	public void StartCardAnimation()
	{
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
	
	public void RewardsAnimationFinished()
	{
		// Set once rewards finish; only StartCard clears it again.
		m_canAnimateNextLevelBar = true;
	}
	
	private IEnumerator AnimateCardRoutine(float p_earnedFinalPercent, float p_newLevelPercent)
	{
		float timer = 0;
		m_view.StartBarSound();
		
		float previousBarRatio = m_newXPScroll.sliderValue;
		
		while (p_earnedFinalPercent > m_newXPScroll.sliderValue)
		{	
			// The lerp factor is timer times fill speed, so at the default 0.5 the bar reaches its
			// target after two seconds. A target at or below the starting value skips the loop.
			m_newXPScroll.sliderValue = Mathf.Lerp(previousBarRatio, p_earnedFinalPercent, timer * m_barFillSpeed);
			timer += Time.deltaTime;
			
			yield return null;	
		}
		
		m_view.StopBarSound();
		
		if(m_levelUp > 0 )
		{
			m_animateLevelUpCallIn.SendMessage("OnClick");
			
			// Runs m_levelUp minus one full bars, one per level passed through, each waiting for
			// RewardsAnimationFinished. With a single level up the loop is skipped.
			for (int i = 1; i < m_levelUp; i++)
			{				
				while (m_canAnimateNextLevelBar == false)
				{
					yield return null;
				}

				// Labels advance one level per bar, e.g. from level 5 the second bar shows 6 to 7.
				m_previousLevelLabel.text = (m_level + i).ToString();
				m_nextLevelLabel.text = (m_level + i + 1).ToString();
				
				m_view.StartBarSound();
				m_newXPScroll.sliderValue = 0.0f;
				m_previousXpScroll.sliderValue = 0.0f;
				timer = 0;
				
				previousBarRatio = 0.0f;

				while (m_newXPScroll.sliderValue < 1)
				{	
					m_newXPScroll.sliderValue = Mathf.Lerp(0, 1, timer * m_barFillSpeed);
					timer += Time.deltaTime;
					yield return null;
				}
				
				m_view.StopBarSound();
			}

			// The final labels show the level reached; for example, level 5 with three level ups
			// shows 8 and 9.
			m_previousLevelLabel.text = (m_level + m_levelUp).ToString();
			m_nextLevelLabel.text = (m_level + m_levelUp + 1).ToString();

			m_newXPScroll.sliderValue = 0.0f;
			m_previousXpScroll.sliderValue = 0.0f;
			timer = 0;
			previousBarRatio = 0.0f;
			
			m_view.StartBarSound();
			
			// A zero percent on the new level leaves the bar empty.
			if (p_newLevelPercent != 0)
			{	
				while (p_newLevelPercent > m_newXPScroll.sliderValue)
				{	
					m_newXPScroll.sliderValue = Mathf.Lerp(previousBarRatio, p_newLevelPercent, timer * m_barFillSpeed);
					timer += Time.deltaTime;
					
					yield return null;	
				}
			}

			m_view.StopBarSound();
		}


		// A level 30 card pauses one second before reporting the end.
		if (m_level == 30)
		{
			yield return new WaitForSeconds(1);	
		}

		m_view.OnCardEnded();
		
		yield return null;
	}
}
