/*
 * Shows the extra daily prizes in the lockbox popup: a credits prize and, only while a season
 * event is active, an event ticket prize. Show toggles the panel, and the ticket row and its count
 * are refreshed on every show. Both prize textures are requested from the texture loader the first
 * time the panel is shown and kept in fields, so later shows reuse them. The loader callbacks
 * assign the textures to their UI widgets as they arrive.
 */
using UnityEngine;

public class LockboxExtraPrizesComponent : MonoBehaviour
{
    [SerializeField]
    private GameObject m_creditsPrize;
    [SerializeField]
    private UITexture m_creditsTexture;
    [SerializeField]
    private GameObject m_ticketsPrize;
    [SerializeField]
    private UITexture m_ticketsTexture;
    [SerializeField]
    private UILabel m_creditsLabel;
    [SerializeField]
    private UILabel m_ticketsLabel;

    Texture m_cachedCreditsTex = null;
    Texture m_cachedTicketsTex = null;

    public void Show(bool p_show)
    {
        gameObject.SetActive(p_show);
        if (p_show)
        {
            ShowTicketPrize(SeasonManager.Instance.EventActive());
            // Only a missing ticket texture triggers a fetch, and CacheTextures then requests just
            // the textures still missing.
            if (m_cachedTicketsTex == null)
            {
                CacheTextures();
            }
        }
    }

    public void CacheTextures()
    {
        if (m_cachedCreditsTex == null)
            TextureLoader.Instance.GetTexture(GetCreditPrizeUrl(), TextureLoader.ImageFileFormat.Png, CreditTextureWasLoaded);
        if (m_cachedTicketsTex == null)
            TextureLoader.Instance.GetTexture(GetTicketPrizeUrl(), TextureLoader.ImageFileFormat.Png, TicketTextureWasLoaded);
    }

    string GetCreditPrizeUrl()
    {
        return "lockbox_prize_textures/credits";
    }

    string GetTicketPrizeUrl()
    {
        // The ticket image path depends on the current event name, so each event has its own
        // ticket texture.
        return "lockbox_prize_textures/" + SeasonManager.Instance.GetCurrentEventName() + "_ticket";
    }

    void CreditTextureWasLoaded(string p_name, Texture p_texture)
    {
        // A null texture leaves the widget unchanged and the cache empty, so the texture is
        // requested again on the next show.
        if (p_texture != null)
        {
            m_cachedCreditsTex = p_texture;
            m_creditsTexture.mainTexture = p_texture;
        }
        // Set whether or not the texture arrived.
        m_creditsLabel.text = NGUILocalization.Localize("daily_currency3") + " " + NGUILocalization.Localize("credits");
    }

    void TicketTextureWasLoaded(string p_name, Texture p_texture)
    {
        if (p_texture != null)
        {
            m_cachedTicketsTex = p_texture;
            m_ticketsTexture.mainTexture = p_texture;
        }
    }

    private void ShowTicketPrize(bool p_show)
    {
        m_ticketsPrize.SetActive(p_show);
        if (p_show)
        {
            int tickets = SeasonManager.Instance.GetDailyTickets();
            // The localization key is built from the event name, and the string is expected to
            // take the ticket count as its {0} argument.
            m_ticketsLabel.text = string.Format(NGUILocalization.Localize("event_" + SeasonManager.Instance.GetCurrentEventName() + "_daily_prize_tickets"), tickets);
        }
    }
}
