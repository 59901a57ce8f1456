/*
 * Presents one weapon in the arsenal grid: its lock state, quality background and stars, a
 * dynamically loaded icon and an optional rental countdown. SetTimer starts the countdown, and
 * Update then takes one second off it for each second that passes until it drops below zero.
 */
using com.branevia.ballistic.model.item.game;
using Branevia.Ballistic.Presentation.Tools;
using UnityEngine;

public class ArsenalWeaponButton : MonoBehaviour
{
    public UISprite Sprite;
    public UIButtonMultiTarget Button;
    public UIButtonMultiTarget EquipButton;
    public UIButtonMultiTarget LockedButton;
    public GameObject goEquipped;
    public UIButtonMultiTarget EquippedButton;
    public ArsenalWeaponWindow.WeaponItem weapon;
    public UIButtonMultiTarget UnavailableButton;
    GameObject goQuickEquipped;
    public UIButtonMultiTarget BuyButton;
    ArsenalWeaponWindow m_window;
    [SerializeField]
    private Branevia.Ballistic.Presentation.View.DynamicIconComponent m_icon;
    [SerializeField]
    private UILabel m_lblTimer;
    [SerializeField]
    private GameObject m_goTimer;
    [SerializeField]
    private UISprite m_background;
    [SerializeField]
    private TierStarComponent m_stars;

    private long m_seconds;
    private bool m_isCounting;
    private bool _islocked = false;
    public bool isLocked
    {
        get { return _islocked; }
        // Locking or unlocking always hides the equipped button. The unavailable button is hidden
        // only when locking and is left as it is when unlocking.
        set
        {
            _islocked = value;
            if (LockedButton != null)
            { 
                LockedButton.gameObject.SetActive(_islocked);
            }
            if (EquippedButton != null)
            { 
                EquippedButton.gameObject.SetActive(false); 
            }
            if (UnavailableButton != null && _islocked)
            {
                UnavailableButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The quick-equip child is looked up once and cached. If it does not exist or is not active in
    /// the hierarchy, nothing happens; otherwise OnClick is sent to its components as if it had
    /// been clicked.
    /// </summary>
    public void EquippedQuickly()
    {
        if (goQuickEquipped == null)
        {
            Transform quickEquipped = transform.FindChild("_call_idle_equiped");
            if (quickEquipped == null)
            {
                return;
            }
            goQuickEquipped = quickEquipped.gameObject;
        }
        if (goQuickEquipped.activeInHierarchy)
        {
            goQuickEquipped.SendMessage("OnClick");
        }
    }

    float m_counter = 0f;
    void Update()
    {
        if (m_isCounting)
        {
            // Fractions carry over in m_counter, so at most one second is taken per frame and a
            // long frame is made up over the frames that follow.
            m_counter += Time.deltaTime;
            if (m_counter >= 1f)
            {
                m_counter--;
                m_seconds--;
                SetCountdown();
            }
            if (m_seconds < 0)
            {
                m_isCounting = false;
            }
        }
    }
    private void SetCountdown()
    {
        if (m_seconds >= 0)
        {
            // Shows hours and minutes only, and minutes below 2 show as 01. For example, 7265
            // seconds gives "02 : 01" and 3000 seconds gives "00 : 50".
            m_lblTimer.text = string.Format("{0:00} : {1:00}"
                                            , m_seconds / 3600
                                            , (m_seconds % 3600 / 60) > 1 ? (m_seconds % 3600 / 60) : 1);
        }
    }
    public void SetBackground(ItemQuality p_quality) 
    {
        if (m_background == null)
        {
            return;
        }
        // The sprite name is "arsenal_" followed by the lowercased quality name. MakePixelPerfect
        // resizes the widget to that sprite, and MarkAsChanged makes NGUI redraw it.
        m_background.spriteName = string.Format("arsenal_{0}", p_quality.ToString().ToLower());
        m_background.MakePixelPerfect();
        m_background.MarkAsChanged();

        if (m_stars != null)
        {
            m_stars.SetQuality(p_quality);
        }
    }

    public void SetSprite(string p_weaponName, string p_skinName)
    {
        Sprite.gameObject.SetActive(false);
        // For example, weapon "rifle" with skin "gold" loads
        // "weapon_icons_small/weapon_icon_rifle_gold".
        m_icon.SetTexture("weapon_icons_small/weapon_icon_" + p_weaponName + "_" + p_skinName);
    }

    public void SetTimer(long p_seconds)
    {

        m_seconds = p_seconds;
        m_goTimer.gameObject.SetActive(true);
        // Rendered once here so the label is right before the first one-second tick.
        SetCountdown();
        m_isCounting = true;
    }

}
