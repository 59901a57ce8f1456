/*
 * ScoreBoardComponent subclass that adds only an empty public constructor.
 */
using UnityEngine;

public class TeamScoreBoardComponent:ScoreBoardComponent
{
	public TeamScoreBoardComponent()
	{
	}
}
