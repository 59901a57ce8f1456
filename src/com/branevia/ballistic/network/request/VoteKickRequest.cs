/*
 * Builds the client's vote on kicking a player named by a string, with yes/no and silent flags,
 * sent under action byte 31.
 */
using com.branevia.ballistic.model.user.information;
using Electrotank.Electroserver5.Api;

namespace com.branevia.ballistic.network.request
{
    public class VoteKickRequest : GameClientNetworkEvent
    {
        private const string PLAYER_BEING_VOTED = "p";

        private const string IS_YES_VOTE = "v";

        private const string IS_SILENT = "s";

        public string TargetPlayer;
        public bool IsYesVote;
        public bool IsSilent;

        /// <summary>
        /// Stores the values as given; nothing is checked before ToEsObject copies them out.
        /// </summary>
        public VoteKickRequest(string p_TargetPlayer, bool p_isYesVote, bool p_isSilent) : base()
        {
            TargetPlayer = p_TargetPlayer;
            IsYesVote = p_isYesVote;
            IsSilent = p_isSilent;
        }

        public override EsObject ToEsObject()
        {
            // Adds the fields to the base object, then the byte under "a" marks the request type.
            EsObject obj = base.ToEsObject();
            obj.setByte("a", 31);
            obj.setString(VoteKickRequest.PLAYER_BEING_VOTED, TargetPlayer);
            obj.setBoolean(VoteKickRequest.IS_YES_VOTE, IsYesVote);
            obj.setBoolean(VoteKickRequest.IS_SILENT, IsSilent);
            return obj;
        }

        /// <summary>
        /// Always returns true, even for a null or empty target name.
        /// </summary>
        public override bool IsValid()
        {
            return true;
        }

        public override string ToString()
        {
            return string.Format("[VoteKickRequest: TargetPlayer={0} TargetClientId={1}]", TargetPlayer, IsSilent);
        }
    }
}
