/*
 * Party chat input: a submit from either field goes to the base view and the input is cleared. The
 * text is then sent to the controller as a party message, and a coroutine reselects the active
 * field one frame later.
 */
using System.Collections;
using System.Collections.Generic;

public class PartyChatView : BaseChatView
{
    protected PartyChatController m_controller
    {
        get
        {
            return base.m_controller as PartyChatController;
        }
    }

    protected override void HandleSubmit(string p_string)
    {
        base.HandleSubmit(p_string);
        ClearInput(false);
        m_controller.SendPartyMessage(p_string);
        StartCoroutine(ReenableInputRoutine());
    }

    IEnumerator ReenableInputRoutine()
    {
        // Waits one frame, then selects the general input if it is active in the hierarchy, and
        // the secondary input otherwise.
        yield return null;
        if(m_generalInput.gameObject.activeInHierarchy)
        {
            m_generalInput.selected = true;
        }
        else
        {
            m_secondaryInput.selected = true;
        }
        yield return null;
    }
    /// <summary>
    /// Runs the base secondary handler and then the whole main path, including the send.
    /// </summary>
    protected override void HandleSecondarySubmit(string p_string)
    {
        base.HandleSecondarySubmit(p_string);
        HandleSubmit(p_string);
    }
}
