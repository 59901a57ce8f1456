/*
 * Turns the prize amounts given to SetDailyPrize into localized entries on the daily bonus modal,
 * and opens the modal only when at least one entry can be shown. Credits always produce an entry,
 * event tokens only while an event with a name is active, and other currencies are logged and
 * skipped.
 */
using System.Collections.Generic;
using com.branevia.platform;
using UnityEngine;

public class DailyBonusModalController : BallisticScreenController
{
    private Dictionary<InGameCurrency, int> m_dailyPrizes;

    protected new DailyBonusModal m_view
    {
        get { return base.m_view as DailyBonusModal; }
    }

    protected override string Path
    {
        get { return "_poupup_daily_bonus"; }
    }


    public override void Show()
    {
        // Nothing is shown if SetDailyPrize was never called or was given an empty map.
        if (m_dailyPrizes == null || m_dailyPrizes.Count <= 0)
            return;
        
        int displayedItems = 0;
        foreach (KeyValuePair<InGameCurrency, int> systemCurrency in m_dailyPrizes)
        {
            string amount = string.Empty;
            string icon = string.Empty;
            switch (systemCurrency.Key)
            {
                case InGameCurrency.Credits:
                    // The amount text comes from a key built from the value, e.g. 500 credits
                    // reads item_credit_prize_500_name.
                    amount = NGUILocalization.Localize("item_credit_prize_" + systemCurrency.Value + "_name");
                    icon = "credits";
                    break;
                case InGameCurrency.EventToken:
                    if (SeasonManager.Instance.EventActive())
                    {
                        string current = SeasonManager.Instance.GetCurrentEventName();

                        if (!string.IsNullOrEmpty(current))
                        {
                            // The icon and the text key are both built from the event name, and
                            // the ticket count is formatted with thousands separators.
                            icon = current + "_ticket";
                            amount = string.Format(NGUILocalization.Localize("event_" + current + "_daily_prize_tickets"), systemCurrency.Value.ToString("N0"));
                        }
                    }
                    break;
                default:
                    Debug.LogWarning("Unsupported daily prize currency. Will not be displayed.");
                    break;
            }

            // A prize is dropped unless it has both text and an icon, as with tokens when no event
            // is active.
            if (!string.IsNullOrEmpty(amount) && !string.IsNullOrEmpty(icon))
            {
                displayedItems++;
                m_view.AddPrize(systemCurrency.Key, amount, icon);
            }
        }

        // The base modal opens only if some prize was added.
        if (displayedItems <= 0)
            return;

        base.Show();
    }

    public void SetDailyPrize(Dictionary<InGameCurrency, int> p_dailyPrizes)
    {
        m_dailyPrizes = p_dailyPrizes;
    }
}
