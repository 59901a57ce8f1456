/*
 * Shows a hero's skill nodes and its prices in two currencies, and opens the hero purchase modal
 * when asked. SetHeroSelected stores the hero and fills the view, so StartSetup needs a hero set
 * first. A profile update tells the view that the hero was bought, but only while the screen is
 * visible; the handler is added in Start and removed in OnDestroy.
 */
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.platform;
using com.branevia.ballistic.model.item.player;

public class SkillsPreviewController : BallisticScreenController
{
    private Hero m_hero;

    protected override string Path
    {
        get { return "preview_skills"; }
    }

    protected SkillsPreviewScreen m_view
    {
        get { return base.m_view as SkillsPreviewScreen; }
    }

    protected override void Start()
    {
        base.Start();

        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += HandleBuyHero;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= HandleBuyHero;
    }

    public void StartSetup()
    {
        m_view.SetHeroSkills(m_hero.SkillTree.SkillNodes);
        // Both prices come from the permanent purchase option, using the currencies cast from 0
        // and 1.
        m_view.SetCredits(GameItemUtils.GetPriceModel(m_hero).GetPermanentPurchaseOption().GetPriceForCurrency((InGameCurrency)0));
        m_view.SetPlatinum(GameItemUtils.GetPriceModel(m_hero).GetPermanentPurchaseOption().GetPriceForCurrency((InGameCurrency)1));
    }

    public void SetHeroSelected(Hero p_hero, PlayerHero p_playerHero)
    {
        // Only the hero is used; p_playerHero is not stored.
        m_hero = p_hero;
        StartSetup();
    }

    public void RequestBuyHero()
    {
        QCApplication.Instance.UI.Modal.UnifiedPurchase.DisplayHero(m_hero);
    }

    /// <summary>
    /// Runs on every profile and inventory update, not only on hero purchases.
    /// </summary>
    public void HandleBuyHero()
    {
        if (IsVisible == false)
        {
            return;
        }

        m_view.OnBuyHero();
    }
}
