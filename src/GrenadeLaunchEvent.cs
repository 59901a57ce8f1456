/*
 * Describes a grenade throw by start position, start velocity, grenade name and pet id. The data
 * constructor reads these from "p", "v", "g" and "e". ToEsObject writes the same keys with message
 * type 8.
 */
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class GrenadeLaunchEvent : GameClientNetworkEvent
{
	#region internal constants

    public const string POSITION = "p";
    public const string VELOCITY = "v";
    public const string GRENADE_ID = "g";
	public const string PET_ID = "e";

	#endregion

	#region internal members
	
	public UnityEngine.Vector3 startPosition;
    public UnityEngine.Vector3 startVelocity;
    public string  grenadeName;
	public int petID;

	#endregion

	#region constructors
	
    public GrenadeLaunchEvent() : base()
    {

    }

    public GrenadeLaunchEvent(EsObject data): base (data)
    {
        // Position and velocity each default to the zero vector when absent.
        float[] tmpPos = data.getFloatArray(POSITION, new float[]{0.0f, 0.0f, 0.0f});
        startPosition = new UnityEngine.Vector3(tmpPos[0], tmpPos[1], tmpPos[2]);
        tmpPos = data.getFloatArray(VELOCITY, new float[]{0.0f, 0.0f, 0.0f});
        startVelocity = new UnityEngine.Vector3(tmpPos[0], tmpPos[1], tmpPos[2]);
        grenadeName = data.getString(GRENADE_ID);
		// A missing pet id reads as 0.
		petID = data.getByte(PET_ID, 0);
    }

	#endregion

	#region INetworkEvent implementation
    
    public override EsObject ToEsObject()
	{
		EsObject result = base.ToEsObject();
		result.setByte("a", (byte)8 );
        float[] pos, vel;
        pos = new float[]{ startPosition.x, startPosition.y, startPosition.z };
        vel = new float[]{ startVelocity.x, startVelocity.y, startVelocity.z };
        result.setFloatArray(POSITION, pos);
        result.setFloatArray(VELOCITY, vel);
        result.setString(GRENADE_ID, grenadeName);
		// Only the low eight bits of the pet id are sent, so 300 goes out as 44.
		result.setByte(PET_ID, (byte)((int)petID & 0xFF));
		return result;
	}

    #endregion
}
