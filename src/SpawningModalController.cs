/*
 * Controller for the "_poupup_spawning" popup. Each frame while visible and a game mode exists, it
 * sends the wave time left, clamped at 0, to the view. Once the local client is spawned, it tells
 * the view to close. m_buttonWasClicked is reset in Show, so this timer-driven close fires once
 * per showing. Online, Start also subscribes to spawn events so the local player's spawn closes
 * the view at once.
 */
using UnityEngine;
using com.branevia.platform;
using com.branevia.ballistic.model.item.game.hero;

public class SpawningModalController : BallisticScreenController 
{
	/// <summary>
	/// Set after the timer path sends StartGame, so it is not sent again every frame while spawned.
	/// </summary>
	private bool m_buttonWasClicked;
	
    protected override string Path
	{
		get { return "_poupup_spawning"; }
	}
	
	protected SpawningModal m_view
    {
        get { return base.m_view as SpawningModal; }
    }
    
    private com.branevia.ballistic.model.item.game.hero.HeroClass m_currentHeroClass;
    
    public com.branevia.ballistic.model.item.game.hero.HeroClass CurrentHeroClass
    {
        get 
        { 
            return m_currentHeroClass; 
        }
        set 
        { 
            m_currentHeroClass = value; 
        }
    }
    
	protected override void Start ()
	{
		base.Start();
		if(LocalCharacter.OFFLINE_MODE == false)
			NetworkManager.networkManager.gameController.onSpawn += OnPlayerSpawn;
	}
	
	public override void Show ()
	{
		base.Show();
		m_buttonWasClicked = false;
	}
	
    public string GetClassSpriteName()
    {
        switch (m_currentHeroClass)
        {
            // Unlisted classes share the Marksman icon through default.
            default:
            case HeroClass.Marksman:
                return "marksman_tb";

            case HeroClass.Berserker:
                return "berserker_tb";

            case HeroClass.Grenadier:
                return "grenadier_tb";

            case HeroClass.Shadow:
                return "shadow_tb";

            case HeroClass.Tank:
                return "tank_tb";

            case HeroClass.Vanguard:
                return "vanguard_tb";

            case HeroClass.Wraith:
                return "wraith_tb";
        }
    }

	public override void Hide ()
	{
		base.Hide ();
	}
	
	void Update()
	{
		UpdateSpawnTimer();
	}

    public GameModeType GetGameMode() 
    {
        // Requires GameController.gameController and its gameMode to be set when called.
        return GameController.gameController.gameMode.gameMode;
    }
	
	private void UpdateSpawnTimer()
	{
		if(IsVisible == false || GameController.gameController == null || GameController.gameController.gameMode == null)
			return;
		
		m_view.SetTimeToSpawn(Mathf.Max(GameController.gameController.gameMode.WaveTimeLeft, 0.0f)); 
		
		// Covers a spawn that happens without a spawn event reaching OnPlayerSpawn, such as in
		// offline mode where no subscription is made.
		if(UserIsSpawned() == true && m_buttonWasClicked == false)
		{
			m_view.StartGame();
			m_buttonWasClicked = true;
		}
    }

	private bool UserIsSpawned()
	{
        return UserProfile.LocalGameClient != null && UserProfile.LocalGameClient.spawned;
	}
	
	public void CancelSpawn()
	{
		// Requires a running game mode; disabling spawn there is what cancels it.
		GameController.gameController.gameMode.DisableSpawn();
	}
	
	private void OnPlayerSpawn(SpawnEvent p_spawnEvent)
	{
		if(IsVisible == false)
			return;
		
		// Only the local player's own spawn closes the popup.
		if(p_spawnEvent.Sender.isMe == false)
			return;
		m_view.StartGame();
	}


}
