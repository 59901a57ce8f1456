/*
 * View of the spawning popup. OnEnable runs on every showing. It shows the control-point or
 * free-for-all root by game mode, fills class icons and names from the controller's hero class,
 * and styles the team name and glow by the local client's team. The controller pushes the
 * remaining wave time through SetTimeToSpawn each frame. StartGame sends OnClick to m_callViewOut.
 * The seconds suffix is localized once in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;

public class SpawningModal : BallisticScreen
{
    [SerializeField]
    private GameObject m_callViewOut;
    
    [SerializeField]
    private GameObject m_goCP;

    [SerializeField]
    private GameObject m_goFFA;

    public List<UISprite> ClassSprite;
	public List<UILabel> SpawnCountdownLabel;
    public List<UILabel> ClassNameLabel;

    public TweenColor TeamNameTween;
    public GameObject BlueTeamGlow;
    public GameObject RedTeamGlow;

    private float m_timeToSpawn = 0;
    
    private string m_secs;
    private string m_className;

    protected SpawningModalController m_controller
    {
        get { return base.m_controller as SpawningModalController; }
    }
    
	protected override void Start () 
	{
        m_secs = NGUILocalization.Localize("seconds_abbreviation");
	}
	
	private void SetCurrentTeam(string p_teamName, bool p_isRed)
	{
		TeamNameTween.Play(p_isRed);
		TeamNameTween.GetComponent<UILabel>().text = p_teamName;
		
		if(p_isRed)
		{
			RedTeamGlow.SetActive(true);
			BlueTeamGlow.SetActive(false);
		}
		else
		{
			RedTeamGlow.SetActive(false);
			BlueTeamGlow.SetActive(true);
		}
	}
	
	protected override void OnEnable ()
	{
	    base.OnEnable ();
        bool isFFA = m_controller.GetGameMode() == GameModeType.FreeForAll;
        m_goCP.SetActive(isFFA == false);
        m_goFFA.SetActive(isFFA);

        for(int i = 0; i < ClassSprite.Count; ++i)
        {
            ClassSprite[i].spriteName = m_controller.GetClassSpriteName();
        }

        // The key is built from the class name, so Tank gives "item_tank_name"; the labels show it
        // uppercased.
        m_className = NGUILocalization.Localize("item_" + m_controller.CurrentHeroClass.ToString().ToLower() + "_name");
        for (int i = 0; i < ClassNameLabel.Count; i++)
        {
            ClassNameLabel[i].text = m_className.ToUpper();
        }

		string teamName = string.Empty;
		bool isRed = false;
		
		// MFA gets the blue label and blue glow, and the team tween plays in reverse. Every other
		// team gets red, with the tween played forward.
		if(GameController.localGameClient.team == Team.MFA)
		{
				teamName = NGUILocalization.Localize("blue_team");
		}
		else
		{
				teamName = NGUILocalization.Localize("red_team");
				isRed = true;	
		}
		SetCurrentTeam(teamName, isRed);
	}

	
	public void StartGame()
	{
	    m_callViewOut.SendMessage("OnClick");
	}
	
	public void UpdateTimeDisplay ()
	{
		string textSecs = FormatSpawnTime(m_timeToSpawn) + " " + m_secs;
		for(int i = 0; i < SpawnCountdownLabel.Count; ++i)
		{
			SpawnCountdownLabel[i].text = textSecs;
		}
	}
	
	public void SetTimeToSpawn(float p_timeToSpawn)
	{
		m_timeToSpawn = p_timeToSpawn;
	    UpdateTimeDisplay ();
	}
	
	private string FormatSpawnTime(float m_timeToSpawn)
    {
        // Rounds up: 2.1 gives "3" and 0.4 gives "1"; only exactly 0 gives "0".
        return Mathf.CeilToInt(m_timeToSpawn).ToString();
    }
	
    private void CancelSpawn()
	{
		m_controller.CancelSpawn();
	}
}
