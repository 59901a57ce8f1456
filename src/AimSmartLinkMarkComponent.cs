/*
 * Marks an FPSCharacter on behalf of another character for a hero skill, and later clears the
 * mark. SetMarked stores the target, the owner, the skill and the marking type, then switches the
 * matching display on. StartTimer then either clears the mark at once or lets Update count
 * TimeToUnmark down. FinishMarking switches the display off, calls RemoveSmartLinkMark on the
 * target and destroys this component. Calling SetMarked again while the mark is still on restarts
 * the countdown and does not mark a second time.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero.skill;

public class AimSmartLinkMarkComponent : MonoBehaviour
{
    public enum MarkingType
    {
        None,
        Visual,
        Map,
        Both,
        Local
    }

    public float TimeToUnmark = 2f;
    private FPSCharacter m_markedChar = null;
    private FPSCharacter m_markOwner = null;
    private float m_timer = 0f;
    private bool m_marked = false;
    private bool m_useTimer = true;
    private bool m_timerActive = false;
    private MarkingType m_type = MarkingType.Map;
    private HeroSkill m_skill = HeroSkill.None;

    //HACK FOR FFA TURRET MARK!
    private bool m_ffaHack = false;

	/// <summary>
	/// On a repeat call while already marked, this resets m_timer to TimeToUnmark and pauses the
	/// countdown until StartTimer runs again. The first target, owner, type and skill are kept.
	/// </summary>
	public void SetMarked(HeroSkill p_skill, FPSCharacter p_markedChar, FPSCharacter p_markOwner, bool p_useTimer = true, MarkingType p_type = MarkingType.Map)
    {
        m_ffaHack = false;
        // In FreeForAll with SmartBullets, TimeToUnmark is set to 5 on this instance and stays 5
        // for later calls. Update counts down whenever m_ffaHack is set, even if StartTimer has
        // not been called.
        if (p_skill == HeroSkill.SmartBullets && GameController.gameModeType == GameModeType.FreeForAll)
        {
            m_ffaHack = true;
            TimeToUnmark = 5f;
            m_timer = TimeToUnmark;
        }
        m_useTimer = p_useTimer;
        if (m_marked)
        {
            m_timerActive = false;
            m_timer = TimeToUnmark;
            return;
        }

        m_marked = true;
        m_markedChar = p_markedChar;
        m_markOwner = p_markOwner;
        m_type = p_type;
        m_skill = p_skill;
        SetCharacterMarking(m_type,true);
    }

    /// <summary>
    /// With p_useTimer false, the mark ends as soon as StartTimer is called and no countdown runs.
    /// </summary>
    public void StartTimer()
    {
        if (!m_useTimer)
        {
            FinishMarking();
            return;
        }
        m_timerActive = true;
    }

    public void DestroyMarker()
    {
        Destroy(this);
    }

    private void FinishMarking()
    {
        // Switches the display off before the target drops its mark record and the component goes
        // away. This uses the stored m_type, so the same display that was switched on is the one
        // switched off.
        SetCharacterMarking(m_type, false);

        m_markedChar.RemoveSmartLinkMark(m_markOwner, m_skill);
        DestroyMarker();
    }

    private void SetCharacterMarking(MarkingType p_type, bool p_isMarked)
    {
        // MarkingType.None matches no case, so a None mark never changes anything on the
        // character.
        switch (m_type)
        {
            case MarkingType.Map:
                m_markedChar.SetMarkedMap(p_isMarked);
                break;
            case MarkingType.Visual:
                m_markedChar.SetMarked(p_isMarked);
                break;
            case MarkingType.Both:
                m_markedChar.SetMarked(p_isMarked);
                m_markedChar.SetMarkedMap(p_isMarked);
                break;
            case MarkingType.Local:
                m_markedChar.Reveal(p_isMarked);
                break;
        }
    }

    void Update()
    {
        // For example, with TimeToUnmark 2, about 2 seconds of frames after StartTimer bring
        // m_timer to 0 or below, and FinishMarking runs on that frame.
        if ((m_marked && m_timerActive && m_useTimer)||m_ffaHack)
        {
            m_timer -= Time.deltaTime;
            if (m_timer <= 0)
            {
                FinishMarking();
            }
        }
    }
}
