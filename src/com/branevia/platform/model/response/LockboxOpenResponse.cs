/*
 * Reports a lockbox opening: whether it succeeded, the game id of the prize and a PurchasePeriod,
 * all fixed at construction. PrizeGameId and Period are stored whatever the success flag says.
 */
using com.branevia.ballistic.model.item.game.lockbox;
using com.branevia.ballistic.model.settings.pricemodel;

namespace com.branevia.platform.model.response
{
    public class LockboxOpenResponse
    {
        public LockboxOpenResponse(bool p_success, string p_prizeId, PurchasePeriod p_purchasePeriod)
        {
            Success = p_success;
            PrizeGameId = p_prizeId;
            Period = p_purchasePeriod;
        }

        public bool Success
        {
            get;
            private set;
        }

        public string PrizeGameId
        {
            get;
            private set;
        }

        public PurchasePeriod Period
        {
            get;
            private set;
        }
    }
}
