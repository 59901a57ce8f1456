/*
 * Fills a lockbox tooltip with its rare prize, its common prizes and a title. The title gets the
 * color that ColorMapper holds for the lockbox type. Every prize is wrapped in color markup for
 * its quality, using ColorMapper's hex color.
 */
using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game.lockbox;
using UnityEngine;

public class LockboxTooltipComponent : TooltipComponent
{
    [SerializeField]
    private UILabel m_lblTitle;
    [SerializeField]
    private UILabel m_lblRareItem;
    [SerializeField]
    private UILabel m_lblCommonItem;
    [SerializeField]
    private UILabel m_lblCommonTitle;

    private LockboxGameItem m_lockbox;

    public void SetupContent(LockboxGameItem p_item)
    {
        m_lockbox = p_item;

        SetRarestPrize(m_lockbox.GetRarePrizeInfo());
        // Requests the normal prize list with an argument of 8, and the result is shown as one
        // comma-joined line.
        SetCommonPrize(m_lockbox.GetNormalPrizeInfos(8));
        SetLockboxQuality(p_item.ItemName, p_item.Type);
    }

    private void SetRarestPrize(LockboxPrizeInfo p_info)
    {
        m_lblRareItem.text = Colorize(p_info);
    }

    private void SetCommonPrize(LockboxPrizeInfo[] p_infos)
    {
        string combinedCommonList = string.Empty;

        for (int i = 0; i < p_infos.Length; i++)
        {
            combinedCommonList += Colorize(p_infos[i]);

            // Adds a separator after every entry except the last, so [a, b, c] becomes "a, b, c".
            if (i < p_infos.Length - 1)
            {
                combinedCommonList += ", ";
            }
        }

        // The common-prizes title is hidden only when the array is empty, because each colorized
        // entry is non-empty.
        m_lblCommonTitle.gameObject.SetActive(!string.IsNullOrEmpty(combinedCommonList));
        m_lblCommonItem.text = combinedCommonList;
    }

    /// <summary>
    /// Produces NGUI color markup of the form "[hex]prize[-]". For example, the hex "ff0000" with
    /// the prize text "X" gives "[ff0000]X[-]".
    /// </summary>
    private string Colorize(LockboxPrizeInfo p_info)
    {
        string str = "[";

        str += ColorMapper.Instance.GetItemColor(p_info.Quality).HexQualityColor;

        str += "]" + p_info.GetPrizeInfo() + "[-]";

        return str;
    }

    private void SetLockboxQuality(string p_itemName, LockboxType p_type)
    {
        m_lblTitle.text = NGUILocalization.Localize(string.Format("item_{0}_name", p_itemName));

        SetLabelColor(m_lblTitle, ColorMapper.Instance.GetLockboxColors(p_type).ActiveColor);
    }

    private void SetLabelColor(UILabel p_label, Color p_color)
    {
        p_label.color = p_color;
    }
}
