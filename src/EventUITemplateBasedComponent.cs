using System;
using UnityEngine;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.config.events;
using Branevia.Ballistic.Presentation.Tools;

/// <summary>
/// Concrete non-generic subclass so Unity can serialize the list in the inspector.
/// </summary>
[Serializable]
public class SeasonEventScreenElement : ScreenElementConfiguration<SeasonEventUITemplate>
{

}

/// <summary>
/// This component sets different components based on the current season event's UI Template
/// </summary>
public class EventUITemplateBasedComponent : MonoBehaviour 
{
	#region properties

	[SerializeField]
	private List<SeasonEventScreenElement> m_screenConfigs;

	#endregion
	
	#region monobehaviour

	/// <summary>
	/// Reapplied on every enable so the screen follows the season event active at that moment;
	/// nothing happens without a SeasonManager.
	/// </summary>
	private void OnEnable()
	{
		// If we have a season manager
		if(SeasonManager.Instance != null)
		{
			// Go through all the elements and set the proper configuration
			for(int i = 0; i < m_screenConfigs.Count; i++)
			{
				m_screenConfigs[i].NotifyType(SeasonManager.Instance.GetCurrentSeasonEventUITemplate());
			}
		}
	}

	#endregion
}
