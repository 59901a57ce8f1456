using System.Collections.Generic;

/// <summary>
/// This class holds information about a specific game mode.
/// </summary>
[System.Serializable]
public class GameModeInfo
{
	public GameModeInfo () 
	{
		// _points is non-null after every constructor, including when the message has no "pi".
		_points = new List<PointInfo> ();
	}

	/// <summary>
	/// For locally defined modes, tickets, drain and match time stay 0.
	/// </summary>
	public GameModeInfo (string p_nameToDisplay, GameModeType p_gameModeType) : this ()
	{
		nameToDisplay = p_nameToDisplay;
		gameMode = p_gameModeType;
	}
	
	public GameModeInfo (Electrotank.Electroserver5.Api.EsObject p_data) : this ()
	{
		// A missing "gt" falls back to Invalid.
		gameMode = ((GameModeType)p_data.getByte ("gt", (byte)GameModeType.Invalid));
		// Absent ticket and drain values read 0.
		mfaStartTickets = p_data.getInteger ("mt", 0);
		smokesStartTickets = p_data.getInteger ("st", 0);
		naturalTicketDrain = p_data.getInteger ("nd", 0);
		// Match time uses key "3", the same key the update event reads as time left.
		matchTime = p_data.getFloat ("3", 0f);
		// "dw" and "d" default to true, so absent values make MFA both the draw winner and the
		// defender.
		drawWinner = p_data.getBoolean("dw",true) ? Team.MFA : Team.SMOKE;
		defender = p_data.getBoolean("d",true) ? Team.MFA : Team.SMOKE;
		// Data for points
		if (p_data.variableExists ("pi"))
		{
			Electrotank.Electroserver5.Api.EsObject[] pointList = p_data.getEsObjectArray ("pi", null);
			if (pointList != null)
			{
				for (int i = 0; i < pointList.Length; i++)
				{
					// Null entries are skipped. For example, a 4-element array with one null gives
					// 3 points.
					if (pointList[i] == null)
					{
						continue;
					}
					
					_points.Add (new PointInfo (pointList[i]));
				}
			}
		}
	}

#region VARIABLES (SERIALIZABLE)
	/// <summary>
	/// Name of the game mode as it will be displayed to all players.
	/// It has no other use other than displaying data
	/// </summary>
	public string nameToDisplay;

	/// <summary>
	/// Type of the game mode. 
	/// </summary>
	public GameModeType gameMode;

	/// <summary>
	/// Amount of tickets that the MFA Team starts the match with 
	/// </summary>
	public int mfaStartTickets;
	
	/// <summary>
	/// Amount of tickets that the Smokes Team starts the match with 
	/// </summary>
	public int smokesStartTickets;

	/// <summary>
	/// Amount of tickets that is lost per second with time
	/// </summary>
	public int naturalTicketDrain;

	/// <summary>
	/// Amount of time that the match is played for
	/// </summary>
	public float matchTime;

	/// <summary>
	///  When ticket based modes goes into sudden death (timer reach zero) this value decide who will be declared the winner if it is a draw. This happens if both teams have the same number of tickets. 
	/// </summary>
	public Team drawWinner;

	/// <summary>
	/// (Optional) The team that starts the match defending sectors.
	/// </summary>
	public Team defender;

	/// <summary>
	/// List of points available in the selected mode. Different maps have different points available. This is just a helper list
	/// </summary>
	public List<PointInfo> _points;

#endregion VARIABLES (SERIALIZABLE)
}
