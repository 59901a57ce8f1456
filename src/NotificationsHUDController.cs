/*
 * Turns game controller events into HUD notifications: join and leave messages for the room, and
 * kill-feed entries. Both handlers are attached in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class NotificationsHUDController : BallisticScreenController
{
    public enum ActionType
    {
        EnteredRoom,
        ExitedRoom
    }

    /// <summary>
    /// OnDie casts the event's numeric weapon category straight to this enum, so values must match
    /// by number. Suicide and the entries after it start at 200 (Fall is 201), and Headshot and
    /// Longshot are chosen only from the headshot flag.
    /// </summary>
    public enum DeathCategory
    {
        AssaultRifle,
        Explosive,
        GrenadeLauncher,
        LightMachineGun,
        MachinePistol,
        Melee,
        Shotgun,
        Sidearm,
        SniperRifle,
        SubMachineGun,
        MeleeSpecial,
        Headshot,
        Longshot,
        Suicide = 200,
        Fall,
        LastStand,
        OutOfBounds,
        DualWield,
        Kamikaze,
        Smashed,
        ToxicGas
    }

    public NotificationsHUDController() : base()
    {

    }

    protected override string Path {
        get {
            return "_hud_notifications";
        }
    }

    protected NotificationsHUDView m_view {
        get {
            return base.m_view as NotificationsHUDView;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        NetworkManager.networkManager.gameController.onDie += OnDie;
        NetworkManager.networkManager.gameController.onUserListChanged += OnUserListChanged;
    }

    public void SetCompactView(bool p_compact)
    {
        m_view.SetCompactView(p_compact);
    }

    void OnUserListChanged(UserListChangedEvent p_event)
    {
        // Other update types produce no notification.
        switch (p_event.updateType)
        {
            case UserUpdateType.UserJoinedRoom:
                m_view.NotifyAction(p_event.gameClient.nickname, p_event.gameClient.team, ActionType.EnteredRoom);
                break;
            case UserUpdateType.UserLeftRoom:
                m_view.NotifyAction(p_event.gameClient.nickname, p_event.gameClient.team, ActionType.ExitedRoom);
                break;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        NetworkManager.networkManager.gameController.onDie -= OnDie;
        NetworkManager.networkManager.gameController.onUserListChanged -= OnUserListChanged;
    }

    void OnDie(DieEvent p_userDieEvent)
    {
        string killerName = p_userDieEvent.Sender.nickname;
        string victimKilledBy = killerName;

        // When the event carries no killer, the sender's name and team fill both slots of the
        // notification.
        Team killerTeam = p_userDieEvent.Sender.team;
        Team killerKilledByTeam = killerTeam;

        if (p_userDieEvent.killer != null)
        {
            victimKilledBy = p_userDieEvent.killer.nickname;
            killerKilledByTeam = p_userDieEvent.killer.team;
        }

        DeathCategory killType = (DeathCategory)p_userDieEvent.weaponCategory;
        // A headshot replaces the weapon category: a marksman headshot becomes Longshot, and any
        // other headshot becomes Headshot.
        if (p_userDieEvent.isHeadshot)
        {
            if (p_userDieEvent.headshot == HeadshotType.MarksmanHeadshot)
            {
                killType = DeathCategory.Longshot;
            }
            else
            {
                killType = DeathCategory.Headshot;
            }
        }

        m_view.NotifyDeath(victimKilledBy, killerKilledByTeam, killType, killerName, killerTeam);
    }
}
