/*
 * Formats one chat line. The sender and channel label are drawn on a team-coloured background
 * label, and the message label is padded with spaces so its text starts after that label's printed
 * width.
 */
using UnityEngine;

public class ChatLineComponent : MonoBehaviour
{
    [SerializeField]
    private UILabel m_message;
    [SerializeField]
    private UILabel m_redTeamPlayerNameBackground;
    [SerializeField]
    private UILabel m_blueTeamPlayerNameBackground;

    public void Setup(BaseChatController.ChatChannel p_channel, string p_sender, string p_message, GameChatOrigin p_origin, bool p_teamOnly, bool p_teamMessage, bool p_endGameChat = false)
    {
        Vector2 blankSize = m_message.font.CalculatePrintedSize(" ", true, UIFont.SymbolStyle.None);
        string messageType = string.Empty;
        // Base indent of six spaces; end-of-match chat uses a single space instead and leaves out
        // the channel label.
        string prependage = "      ";

        // Channels other than all and team leave the channel label empty.
        if (p_channel.Equals(BaseChatController.ChatChannel.all))
        {
            messageType = NGUILocalization.Localize("ingame_general_message");
        }
        else if (p_channel.Equals(BaseChatController.ChatChannel.team))
        {
            messageType = NGUILocalization.Localize("ingame_team_message");
        }

        string labelPlayerText = p_sender + " > ";

        if (!p_endGameChat)
        {
            labelPlayerText += messageType;
        }
        else
        {
            prependage = " ";
        }

        Vector2 backgroundLabelSize = Vector2.zero;
        // MFA origin uses the blue background and Smokes the red one; any other origin leaves both
        // labels untouched and the width at zero, so no extra padding is added.
        if (p_origin.Equals(GameChatOrigin.MFA))
        {
            m_redTeamPlayerNameBackground.gameObject.SetActive(false);
            m_blueTeamPlayerNameBackground.gameObject.SetActive(true);
            m_blueTeamPlayerNameBackground.text = labelPlayerText;
            backgroundLabelSize = m_blueTeamPlayerNameBackground.font.CalculatePrintedSize(labelPlayerText, false, UIFont.SymbolStyle.None);
        }
        else if (p_origin.Equals(GameChatOrigin.Smokes))
        {
            m_redTeamPlayerNameBackground.gameObject.SetActive(true);
            m_redTeamPlayerNameBackground.text = labelPlayerText;
            backgroundLabelSize = m_redTeamPlayerNameBackground.font.CalculatePrintedSize(labelPlayerText, false, UIFont.SymbolStyle.None);
            m_blueTeamPlayerNameBackground.gameObject.SetActive(false);
        }

        // Adds spaces until their total width reaches the name width: with a 4-unit space and a
        // 30-unit name, the loop runs for i from 0 to 7 and appends 8 spaces.
        for (int i = 0; blankSize.x * i < backgroundLabelSize.x; i++)
        {
            prependage += " ";
        }

        m_message.text = prependage + p_message;
    }
}
