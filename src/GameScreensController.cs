/*
 * Decides which in-match screens are on: the scoreboard, the player HUD, the two spawn screen
 * variants and the asset-loading progress. A dictionary records the state each screen was last
 * switched to, and SwitchScreen is the single path that calls the UI and updates that record.
 * NotifyScreenState lets a screen report a change made elsewhere, after which the HUD is
 * re-evaluated. Start must run first, since it creates the dictionary and subscribes to the local
 * player's death and spawn events. Update stays idle until HideLoadingScreen, then reacts to match
 * end, spawn state and key presses, while PlayerSpawnComplete and DisplaySpawnScreen are the
 * outside calls that mark the player alive and bring up a spawn screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScreensController : MonoBehaviour
{
    public enum GameScreen
    {
        Scores,
        HUD,
        SpawnComplete,
        SpawnSimplified,
        AssetLoader
    }

    /// <summary>
    /// Last state given to each screen; a screen with no entry counts as hidden.
    /// </summary>
    private Dictionary<GameScreen, bool> m_screenVisibility;
    private bool m_loadingScreenHidden;
    /// <summary>
    /// True from PlayerSpawnComplete until the local player's death event; it picks the alive or
    /// waiting branch of Update and lets HandleHUDVisibility show the HUD.
    /// </summary>
    private bool m_spawned;

    private void Start()
    {
        m_spawned = false;
        m_screenVisibility = new Dictionary<GameScreen, bool>();
        NetworkManager.networkManager.gameController.onDie += HandleUserDeath;
        NetworkManager.networkManager.gameController.onSpawn += HandleUserSpawned;
    }

    private void Update()
    {
        if (!m_loadingScreenHidden)
        {
            return;
        }
        // Once the match has ended, every screen except the asset loader is forced off on each
        // frame.
        if (BaseGameMode.GameEnd)
        {
            SwitchScreen(GameScreen.HUD, false);
            SwitchScreen(GameScreen.Scores, false);
            SwitchScreen(GameScreen.SpawnComplete, false);
            SwitchScreen(GameScreen.SpawnSimplified, false);
            return;
        }
        if (m_spawned)
        {
            // With a spawn screen open, Menu, Return or Space closes it, but only when controls
            // are enabled and no text box, modal or blur collider is taking input; the HUD then
            // returns through HandleHUDVisibility.
            if (SpawnScreenVisible())
            {
                SwitchScreen(GameScreen.Scores, false);
                if (OptionControls.GetKeyDown(KeyType.Menu, false) || OptionControls.GetKeyDown(KeyType.Return, false) || OptionControls.GetKeyDown(KeyType.SpaceBar, false))
                {
                    if (OptionControls.ControlEnabled && !OptionControls.IsAnyTextBoxActive && !QCApplication.Instance.UI.Modal.AnyModalVisible && !QCApplication.Instance.UI.BlurColliderActive)
                    {
                        SwitchScreen(GameScreen.SpawnSimplified, false);
                        SwitchScreen(GameScreen.SpawnComplete, false);
                        HideOptionScreens();
                        HandleHUDVisibility();
                    }
                }
            }
            else
            {
                // The scoreboard is shown only while the Scores key is held and hidden as soon as
                // it is released.
                if (OptionControls.GetKey(KeyType.Scores) && !IsVisible(GameScreen.Scores))
                {
                    SwitchScreen(GameScreen.Scores, true);
                }
                else if (!OptionControls.GetKey(KeyType.Scores) && IsVisible(GameScreen.Scores))
                {
                    SwitchScreen(GameScreen.Scores, false);
                }
                // Menu opens the full spawn screen only when the scoreboard is not up.
                if (!IsVisible(GameScreen.Scores) && OptionControls.GetKeyDown(KeyType.Menu))
                {
                    SwitchScreen(GameScreen.SpawnComplete, true);
                }
            }
        }
        else
        {
            // While waiting to spawn, loading progress and the scoreboard are handled only when no
            // HUD, spawn or onboarding screen is visible; otherwise the loader is hidden.
            if (!IsVisible(GameScreen.HUD) && !IsVisible(GameScreen.SpawnSimplified) && !IsVisible(GameScreen.SpawnComplete) && !QCApplication.Instance.UI.OnBoarding.AnyScreenVisible)
            {
                // Progress is scaled by 1.25 and clamped, so loading reads as complete at 80%: a
                // raw 0.6 shows as 0.75.
                float loadPercentage = Mathf.Clamp01(SpawnSystem.Instance.AssetLoadPercentage * 1.25f);
                if (loadPercentage < 1)
                {
                    SwitchScreen(GameScreen.AssetLoader, true);
                    QCApplication.Instance.UI.StreamingAssets.SetLoadingProgress(loadPercentage);
                }
                else if (OptionControls.GetKey(KeyType.Scores) && !IsVisible(GameScreen.Scores))
                {
                    QCApplication.Instance.UI.Scores.HideHelp();
                    SwitchScreen(GameScreen.Scores, true);
                }
                else if (!OptionControls.GetKey(KeyType.Scores) && IsVisible(GameScreen.Scores))
                {
                    SwitchScreen(GameScreen.Scores, false);
                }
            }
            else
            {
                SwitchScreen(GameScreen.AssetLoader, false);
            }
        }
    }

    private void HideOptionScreens()
    {
        QCApplication.Instance.UI.KeyBindings.Hide();
        QCApplication.Instance.UI.Graphic.Hide();
    }

    public void HideLoadingScreen()
    {
        // Unblocks Update; before this call none of the screen logic runs.
        m_loadingScreenHidden = true;
        QCApplication.Instance.UI.OnBoarding.FirstMatch.Show();
        QCApplication.Instance.UI.MapLoading.Hide();
    }

    public void PlayerSpawnComplete()
    {
        // Marks the player alive so Update takes the alive branch; the HUD show below still does
        // nothing while a spawn screen is recorded as visible.
        m_spawned = true;
        SwitchScreen(GameScreen.AssetLoader, false);
        SwitchScreen(GameScreen.HUD, true);
    }

    public void DisplaySpawnScreen(bool p_complete, float p_delay = 0)
    {
        if (BaseGameMode.GameEnd)
        {
            return;
        }
        // Scores and HUD are hidden before the early return, so they go away even if a spawn
        // screen is already open; in that case the open screen keeps its variant and the new delay
        // is ignored.
        SwitchScreen(GameScreen.Scores, false);
        SwitchScreen(GameScreen.HUD, false);
        if (SpawnScreenVisible())
        {
            return;
        }
        if (p_complete)
        {
            SwitchScreen(GameScreen.SpawnComplete, true, p_delay);
        }
        else
        {
            SwitchScreen(GameScreen.SpawnSimplified, true, p_delay);
        }
    }

    public void NotifyScreenState(GameScreen p_screen, bool p_state)
    {
        // Records a change made outside SwitchScreen, so later SwitchScreen calls neither skip nor
        // repeat it.
        m_screenVisibility[p_screen] = p_state;
        HandleHUDVisibility();
    }

    private void HandleHUDVisibility()
    {
        // Keeps the HUD and spawn screens exclusive: the HUD goes off while either spawn screen is
        // recorded visible, and comes back when none is and the player has spawned.
        if (SpawnScreenVisible())
        {
            if (IsVisible(GameScreen.HUD))
            {
                SwitchScreen(GameScreen.HUD, false);
            }
        }
        else
        {
            if (m_spawned && !IsVisible(GameScreen.HUD))
            {
                SwitchScreen(GameScreen.HUD, true);
            }
        }
    }

    private void SwitchScreen(GameScreen p_screen, bool p_state, float p_delay = 0)
    {
        if (m_screenVisibility.ContainsKey(p_screen))
        {
            // A request that matches the recorded state is skipped; a screen with no entry yet is
            // always switched, and this creates its entry.
            if (p_state && IsVisible(p_screen) || !p_state && !IsVisible(p_screen))
            {
                return;
            }
        }

        switch (p_screen)
        {
            case GameScreen.Scores:
                if (p_state)
                {
                    QCApplication.Instance.UI.Scores.Show();
                }
                else
                {
                    QCApplication.Instance.UI.Scores.Hide();
                }
                break;
            case GameScreen.SpawnComplete:
                // Both spawn variants drive the same Spawn UI, with the bool choosing the
                // simplified layout, so hiding either one hides that shared screen.
                if (p_state)
                {
                    QCApplication.Instance.UI.Spawn.Show(false, p_delay);
                }
                else
                {
                    QCApplication.Instance.UI.Spawn.Hide();
                }
                break;
            case GameScreen.SpawnSimplified:
                if (p_state)
                {
                    QCApplication.Instance.UI.Spawn.Show(true, p_delay);
                }
                else
                {
                    QCApplication.Instance.UI.Spawn.Hide();
                }
                break;
            case GameScreen.HUD:
                if (p_state)
                {
                    // Showing the HUD over a spawn screen is refused, and the early return leaves
                    // the recorded state unchanged.
                    if (SpawnScreenVisible())
                    {
                        return;
                    }
                    QCApplication.Instance.UI.PlayerHUD.Show();
                }
                else
                {
                    QCApplication.Instance.UI.PlayerHUD.Hide();
                }
                break;
            case GameScreen.AssetLoader:
                if (p_state)
                {
                    QCApplication.Instance.UI.StreamingAssets.Show();
                }
                else
                {
                    QCApplication.Instance.UI.StreamingAssets.Hide();
                }
                break;
        }

        m_screenVisibility[p_screen] = p_state;
    }

    private void HandleUserDeath(DieEvent userDieEvent)
    {
        // Only the local player's death counts: it clears the spawned flag and drops the HUD and
        // scores.
        if (userDieEvent.Sender.isMe)
        {
            m_spawned = false;
            SwitchScreen(GameScreen.HUD, false);
            SwitchScreen(GameScreen.Scores, false);
        }
    }

    private void HandleUserSpawned(SpawnEvent userSpawnEvent)
    {
        if (userSpawnEvent.Sender.isMe)
        {
            // On the local player's spawn both spawn variants are closed; the HUD itself is shown
            // by PlayerSpawnComplete or HandleHUDVisibility.
            SwitchScreen(GameScreen.SpawnComplete, false);
            SwitchScreen(GameScreen.SpawnSimplified, false);
        }
    }

    private bool SpawnScreenVisible()
    {
        return IsVisible(GameScreen.SpawnComplete) || IsVisible(GameScreen.SpawnSimplified);
    }

    private bool IsVisible(GameScreen p_screen)
    {
        if (!m_screenVisibility.ContainsKey(p_screen))
        {
            return false;
        }
        return m_screenVisibility[p_screen];
    }
}
