/*
 * Read-only holder for a lockbox card's current and needed score, price, points received and an
 * optional item. All values are set once in the constructor and can only be read afterwards.
 */
using com.branevia.ballistic.model.item.game.lockbox;
using UnityEngine;

public class LockboxCardInfo
{
    public LockboxCardInfo(int p_currentScore, int p_neededScore, int p_bpPrice, int p_pointsReceived,LockboxGameItem p_item = null)
    {
        CurrentScore = p_currentScore;
        NeededScore = p_neededScore;
        BpPrice = p_bpPrice;
        PointsReceived = p_pointsReceived;
        Item = p_item;
    }
    public int CurrentScore { get; private set; }
    public int NeededScore { get; private set; }
    public int BpPrice { get; private set; }
    public int PointsReceived { get; private set; }
    public LockboxGameItem Item { get; private set; }
}
