/*
 * Singleton that plays match-level sounds through its own audio component. These are capture
 * jingles per team and end-of-match tracks chosen by outcome and team.
 */
using UnityEngine;
using Branevia;

/// <summary>
/// Sound system.
/// </summary>
public class SoundSystem : SingletonBehaviour<SoundSystem> 
{
	public SoundEffect 		MFAWinTrack;
	public SoundEffect 		SmokeWinTrack;
	public SoundEffect 		LostEffect;
	public SoundEffect		MFACapturePoint;
	public SoundEffect		SmokeCapturePoint;
	public AudioSource		CapturePointLoop;
	public AudioSource		MatchABoutToEndSource;

	private bool 			m_PlayingMatchAboutToEnd;
	
	public void PointCaptured(Team p_team)
	{
		// Capture sounds play only while a game controller exists.
		if (GameController.gameController == null)
		{
			return;
		}
		
		// Any team other than SMOKE gets the MFA capture clip.
		if (p_team == Team.SMOKE)
		{
			this.audio.PlayOneShot(this.SmokeCapturePoint.clip, this.SmokeCapturePoint.volume);
		}
		else
		{
			this.audio.PlayOneShot(this.MFACapturePoint.clip, this.MFACapturePoint.volume);
		}
	}

	public void PlayCaptureLoop(bool p_play)
	{
	}

	public void PlayEndMatchTrack(bool p_victorious, Team p_playerTeam)
	{
		if(p_victorious == false )
		{
			// A loss plays the same effect for every team and returns before the team check.
			this.audio.PlayOneShot(this.LostEffect.clip, this.LostEffect.volume);
			return;
		}

		if(p_playerTeam == Team.MFA)
		{
			this.audio.PlayOneShot(this.MFAWinTrack.clip, this.MFAWinTrack.volume);
		}
		else
		{
			this.audio.PlayOneShot(this.SmokeWinTrack.clip, this.SmokeWinTrack.volume);
		}
	}

	public void PlayMatchAboutToEndTrack(bool p_play)
	{
	}
}
