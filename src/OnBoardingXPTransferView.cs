/*
 * Shows a level-reached notice for a class. Show takes a localization key for the class, fills the
 * title from "onboard_reached_level" with the fixed value "30", and fills the text from
 * "onboard_transfer_xp_description" with the localized, uppercased class name.
 */
using System;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class OnBoardingXPTransferView : BallisticScreen
{
    [SerializeField]
    private UILabel m_title;
    [SerializeField]
    private UILabel m_text;

    protected OnBoardingSubscriptionController m_controller
    {
        get
        {
            return base.m_controller as OnBoardingSubscriptionController;
        }
    }

    public void Show(string p_class)
    {
        base.Show();
        m_title.text = string.Format(NGUILocalization.Localize("onboard_reached_level"), "30");
        m_text.text = string.Format(NGUILocalization.Localize("onboard_transfer_xp_description"), NGUILocalization.Localize(p_class).ToUpper());
    }
}
