/*
 * Fills a level-up screen from a hero class, a level and a has-next flag, and passes button
 * presses to its controller. NextClass waits half the refresh animation before the controller
 * shows the next class; Continue ends the flow.
 */
using System.Collections;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

/// <summary>
/// Class level up view.
/// </summary>
public class ClassLevelUpView : BallisticScreen
{
    [SerializeField]
    private GameObject m_btnClose;

    [SerializeField]
    private GameObject m_btnNext;

    [SerializeField]
    private UILabel m_lblLevelTitle;

    [SerializeField]
    private UILabel m_lblClassDescription;

    [SerializeField]
    private AnimationClip m_refreshAnimation;

    [SerializeField]
    private UITexture m_sprWeaponTexture;

    protected ClassLevelUpController m_controller
    {
        get
        {
            return base.m_controller as ClassLevelUpController;
        }
    }

    private void SetHasNext(bool p_hasNext)
    {
        // Exactly one button shows: Next while classes remain, Close on the last one.
        m_btnClose.SetActive(!p_hasNext);
        m_btnNext.SetActive(p_hasNext);
    }
    private void SetLevel(int p_level)
    {
        m_lblLevelTitle.text = string.Format(NGUILocalization.Localize("onboard_reached_level"), p_level);
    }

    private IEnumerator WaitAnimationAndShowNext()
    {
        if (m_refreshAnimation != null)
        {
            // Only half the clip is awaited, e.g. a 2 s clip gives 1 s; with no clip the next
            // class shows at once.
            yield return new WaitForSeconds(m_refreshAnimation.length * .5f);
        }

        m_controller.DisplayNextClass();
    }

    public void SetClassLevelUp(HeroClass p_hero, int p_level, bool p_hasNext)
    {
        SetHasNext(p_hasNext);
        SetLevel(p_level);

        m_lblClassDescription.text = string.Format(NGUILocalization.Localize("onboard_new_weapons_available"), NGUILocalization.Localize(p_hero.ToString().ToLower()));

        if (m_sprWeaponTexture != null)
        {
            // The lowercased class name picks the resource, so a class printing as Foo loads
            // weapons_foo.
            m_sprWeaponTexture.mainTexture = Resources.Load<Texture>("weapons_" + p_hero.ToString().ToLower());
            m_sprWeaponTexture.MakePixelPerfect();
            m_sprWeaponTexture.MarkAsChanged();
        }
    }

    public void NextClass()
    {
        // Stopping first keeps repeated presses from queuing several DisplayNextClass calls.
        StopAllCoroutines();
        StartCoroutine(WaitAnimationAndShowNext());
    }

    public void Continue()
    {
        m_controller.Complete();
    }
}
