/*
 * Fills the map loading screen with map and mode names, a tip and a progress bar, and fades in a
 * higher-resolution map image once one is supplied. SetMap resets the shader's _Alpha to 0, and
 * SetBigMapTexture then raises it over m_bgImageFadeTime. Showing and hiding send OnClick to the
 * call-in and call-out objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.branevia.fps.maps;

public class MapLoadingView : BallisticScreen
{
	#region Inspector Variables
	[SerializeField]
	private GameObject m_callInObject;

	[SerializeField]
	private GameObject m_callOutObject;
	
	[SerializeField]
	private UILabel m_lblTournament;
	
	[SerializeField]
	private UILabel m_lblGameModeHeader;
	
	[SerializeField]
	private UILabel m_lblMapName;
	
	[SerializeField]
	private UILabel m_lblMapDescription;
	
	[SerializeField]
	private UILabel m_lblModeName;
	
	[SerializeField]
	private UILabel m_lblModeDescription;
	
	[SerializeField]
	private MeshRenderer m_rndMapDisplayImage;

	[SerializeField]
	private UILabel m_tip;

	[SerializeField]
	private LoadingBarComponent m_loadingBar;

	[SerializeField]
	private float m_bgImageFadeTime = 0.5f;
	#endregion
	
	#region Public Main Methods
	public void SetMap(MapInfo p_mapInfo, bool p_tournament)
	{
		m_lblTournament.gameObject.SetActive(p_tournament);
		m_lblGameModeHeader.gameObject.SetActive(!p_tournament);
		
		// Alpha is checked before beta, so a map flagged as both gets the alpha prefix.
		if(p_mapInfo.IsAlpha)
		{
			m_lblMapName.text = NGUILocalization.Localize("alpha") + " - " + p_mapInfo.LocalizedName.ToUpper();
		}
		else if(p_mapInfo.IsBeta)
		{
			m_lblMapName.text = NGUILocalization.Localize("beta") + " - " + p_mapInfo.LocalizedName.ToUpper();
		}
		else
		{
			m_lblMapName.text = p_mapInfo.LocalizedName.ToUpper();
		}
		
		m_lblMapDescription.text = p_mapInfo.LocalizedDescription;
		m_rndMapDisplayImage.material.mainTexture = p_mapInfo.LoadingTexture;
		// Resets the fade so that a later SetBigMapTexture starts from 0.
		m_rndMapDisplayImage.material.SetFloat("_Alpha", 0);
	}
	
	public void SetBigMapTexture(Texture2D p_texture)
	{
		m_rndMapDisplayImage.material.SetTexture("_HighTex", p_texture);
		StartCoroutine(FadeBgImageRoutine());
	}

	private IEnumerator FadeBgImageRoutine()
	{
		float l_currentTime = 0;

		while(l_currentTime < m_bgImageFadeTime)
		{
			// Alpha is elapsed time over fade time: with a 0.5 second fade, 0.1 seconds in gives
			// 0.2. A fade time of 0 or less skips the loop.
			m_rndMapDisplayImage.material.SetFloat("_Alpha", l_currentTime/m_bgImageFadeTime);
			l_currentTime += Time.deltaTime;

			yield return null;
		}
	}
	
	public void SetMode(GameModeType p_mode, bool p_tournament)
	{
		// Tournaments show fixed rules text instead of mode text.
		if(p_tournament)
		{
			m_lblModeName.text = NGUILocalization.Localize("events_tournament_rules").ToUpper();
			m_lblModeDescription.text = NGUILocalization.Localize("events_tournament_rules_description");
		}
		else
		{
			// Keys use the lower-cased mode name, as mode_<mode>_name and mode_<mode>_description.
			string l_path = p_mode.ToString().ToLower();
			
			m_lblModeName.text = NGUILocalization.Localize("mode_" + l_path + "_name").ToUpper();
			m_lblModeDescription.text = NGUILocalization.Localize("mode_" + l_path + "_description");
		}
	}

	public void SetLoadingProgress(float p_progress)
	{
		m_loadingBar.SetLoadingProgress(p_progress, true);
	}

	public override void SwitchParent(Transform p_newParent)
	{
		base.SwitchParent(p_newParent);
		
		if(m_callOutObject != null)
		{
			// The call-out object is reparented along with the screen.
			m_callOutObject.transform.parent = p_newParent;
		}
	}

	public void SetTip(string p_key, string p_complement = "")
	{
		string l_tip = NGUILocalization.Localize(p_key);

		// The localized tip is formatted only when a complement is given.
		if(!string.IsNullOrEmpty(p_complement))
		{
			l_tip = string.Format(l_tip, p_complement);
		}

		m_tip.text = l_tip;
	}
	#endregion

	public override void Show()
	{
		// Replaces the base show and hide with an OnClick sent to the call-in or call-out object.
		m_callInObject.SendMessage("OnClick");
	}

	public override void Hide()
	{
		m_callOutObject.SendMessage("OnClick");
	}
}
