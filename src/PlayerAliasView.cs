/*
 * View for choosing a player alias. Nickname reads the input field, and SetNicknameValidity shows
 * or hides a localized error, enabling Continue only for a valid alias. AcceptNickname hands over
 * to the controller. Show and Hide do not toggle this object directly: they activate separate
 * call-in and call-out objects and send them "OnClick", and those objects' handlers drive the
 * transition. SetCurrentRegion displays the server region name.
 */
using System;
using UnityEngine;

public class PlayerAliasView : BallisticScreen
{
    [SerializeField]
    private GameObject m_callViewIn;
    [SerializeField]
    private GameObject m_callViewOut;
    [SerializeField]
    private UIButtonMultiTarget m_continueButton;
    [SerializeField]
    private UILabel m_lblValidationMessage;
    [SerializeField]
    private TweenAlpha m_validationContainerTween;
    [SerializeField]
    private UIInput m_inputField;
    [SerializeField]
    private UILabel m_regionInformation;

    protected PlayerAliasController m_controller
    {
        get
        {
            return base.m_controller as PlayerAliasController;
        }
    }

    public string Nickname
    {
        get
        {
            return m_inputField.text;
        }
    }

    public void SetCurrentRegion(string p_regionKey)
    {
        // For region key "k" the name comes from "server_region_k" and is inserted into the
        // "server_location" text.
        m_regionInformation.text = string.Format(NGUILocalization.Localize("server_location"), NGUILocalization.Localize("server_region_" + p_regionKey));
    }

    public void SetNicknameValidity(PlayerAliasController.AliasValidity p_aliasState)
    {
        if (p_aliasState == PlayerAliasController.AliasValidity.Valid)
        {
            // Play(false) runs the alpha tween backwards, fading the error out.
            m_validationContainerTween.Play(false);
            m_continueButton.isEnabled = true;
        }
        else
        {
            // Any invalid state without its own case below keeps the generic "alias_invalid"
            // message.
            string message = "alias_invalid";
            switch (p_aliasState)
            {
                case PlayerAliasController.AliasValidity.AlreadyInUse:
                    message = "alias_in_use";
                    break;
                case PlayerAliasController.AliasValidity.StartsWithNumber:
                    message = "alias_starts_with_invalid_symbol";
                    break;
                case PlayerAliasController.AliasValidity.ContainsSpace:
                    message = "alias_contains_space";
                    break;
                case PlayerAliasController.AliasValidity.ContainsSpecialSymbol:
                    message = "alias_contains_special_symbol";
                    break;
                case PlayerAliasController.AliasValidity.TooLong:
                    message = "alias_too_long";
                    break;
                case PlayerAliasController.AliasValidity.MoreThan3EqualCharsInARow:
                    message = "alias_too_repetitive";
                    break;
                case PlayerAliasController.AliasValidity.Offensive:
                    message = "alias_offensive";
                    break;
                case PlayerAliasController.AliasValidity.TooShort:
                    message = "alias_too_short";
                    break;
            }
            // The error tween plays forward and Continue stays disabled until a Valid state
            // arrives.
            m_validationContainerTween.Play(true);
            m_continueButton.isEnabled = false;
            m_lblValidationMessage.text = NGUILocalization.Localize(message).ToUpper();
        }
    }

    public void AcceptNickname()
    {
        m_controller.AcceptNickname();
    }

    public override void Show()
    {
        // The object is moved up to this screen's parent only while it is still a direct child, so
        // its active state no longer follows this screen's own.
        if (m_callViewIn.transform.parent == transform)
        {
            m_callViewIn.transform.parent = transform.parent;
        }
        m_callViewIn.SetActive(true);
        // SendMessage calls OnClick on the object's components, as a UI click would.
        m_callViewIn.SendMessage("OnClick");
    }

    public override void Hide()
    {
        if (m_callViewOut.transform.parent == transform)
        {
            // Same one-time reparenting as in Show, for the call-out object.
            m_callViewOut.transform.parent = transform.parent;
        }
        m_callViewOut.SetActive(true);
        m_callViewOut.SendMessage("OnClick");
    }
}
