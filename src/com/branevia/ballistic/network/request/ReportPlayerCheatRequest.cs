/*
 * Builds the client report that names a player by integer id, with the cheat type and a float
 * level, sent under action byte 33.
 */
using com.branevia.ballistic.model.user.information;
using Electrotank.Electroserver5.Api;

namespace com.branevia.ballistic.network.request
{
	public class ReportPlayerCheatRequest : GameClientNetworkEvent
	{
		private const string CHEATER_PLAYER_ID = "p";

		private const string CHEAT_TYPE = "t";

		private const string CHEAT_LEVEL = "l";

		public int TargetPlayerId;
		public CheatType CheatType;
		public float CheatLevel;

		public ReportPlayerCheatRequest(int p_targetPlayerId, CheatType p_CheatType, float p_cheatLevel)
			: base()
		{
			TargetPlayerId = p_targetPlayerId;
			CheatType = p_CheatType;
			CheatLevel = p_cheatLevel;
		}

		public override EsObject ToEsObject()
		{
			EsObject obj = base.ToEsObject();
			// Each event class writes its own byte under "a" to tell the receiver which request
			// this object is.
			obj.setByte("a", 33);
			obj.setInteger(ReportPlayerCheatRequest.CHEATER_PLAYER_ID, TargetPlayerId);
			// The enum is sent as its integer value, so renumbering CheatType changes what goes
			// over the wire.
			obj.setInteger(ReportPlayerCheatRequest.CHEAT_TYPE, (int)CheatType);
			obj.setFloat(ReportPlayerCheatRequest.CHEAT_LEVEL, CheatLevel);
			return obj;
		}

		/// <summary>
		/// Performs no checks, so any id, type and level are accepted.
		/// </summary>
		public override bool IsValid()
		{
			return true;
		}

		public override string ToString()
		{
			return string.Format("[ReportPlayerCheatRequest: TargetPlayerId={0} CheatType={1} CheatLevel={2}]", TargetPlayerId, CheatType, CheatLevel);
		}
	}
}
