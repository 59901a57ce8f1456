/*
 * Describes a grenade explosion by grenade id and world position, read from "g" and "p" and
 * written back with message type 3.
 */
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class GrenadeExplodeEvent : GameClientNetworkEvent
{
    #region internal members

    public const string POSITION = "p";
    public const string GRENADE_ID = "g";
	
    public UnityEngine.Vector3 position;
    public int grenadeId;

    #endregion

    #region constructors

    public GrenadeExplodeEvent(EsObject data): base (data)
    {
        grenadeId = data.getInteger(GRENADE_ID);
        // A missing position falls back to the origin; a present array must hold at least three
        // floats, read as x, y, z.
        float[] tmpPos = data.getFloatArray(POSITION, new float[]{0.0f, 0.0f, 0.0f});
        position = new UnityEngine.Vector3(tmpPos[0], tmpPos[1], tmpPos[2]);
    }

    #endregion

	#region INetworkEvent implementation
    public override EsObject ToEsObject()
	{
        EsObject result = base.ToEsObject();
        result.setByte("a", (byte)3 );
        // Flattens the vector in the same x, y, z order the constructor reads.
        float[] pos = new float[]{position.x, position.y, position.z};
        result.setFloatArray(POSITION, pos);
        result.setInteger(GRENADE_ID, grenadeId );
		return result;
	}

	#endregion
}
