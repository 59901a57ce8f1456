/*
 * Turns each death into score notifications for the local player, sent as OnPlayerScoredData
 * signals. A death is scored only when both victim and killer are active players and the victim is
 * someone else. If the local player is the killer, one kill event, plain or multi-kill, is sent
 * first. After it comes a separate event for each bonus that applies: avenger, savior, defense,
 * kill-streak milestone, headshot and backstab. Otherwise the local player can only earn assist
 * events from the death's additional scorers.
 */
using Ballistic.Signalling;
using Ballistic.Signals.Match;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScoreSystem : SingletonBehaviour<ScoreSystem>
{
    #region SCORE VALUES
    /// <summary>
    /// Points carried by each event kind. One kill can produce several events, each with its own
    /// points.
    /// </summary>
    public const int Kill                   = 5;
    public const int KillAssist             = 2;
    public const int CriticalKillAssist     = 5;
    public const int KillStreak5            = 60;
    public const int KillStreak10           = 100;
    public const int KillStreak25           = 200;
    public const int ExpertKill             = 20;
    public const int HeadShot               = 2;
    public const int Backstab               = 2;
    public const int MarksmanHeadshot       = 5;
    public const int CaptureControlPoint    = 75;
    public const int Defense                = 5;
    public const int DoubleKill             = 15;
    public const int TripleKill             = 30;
    public const int MultiKill              = 60;
    public const int AvengerKill            = 5;
    public const int SaviorKill             = 5;
    #endregion
    
    public float MessageInterval;


    /// <summary>
    /// Kinds of score message. None is -1, so Kill is 0 and the rest count up in declaration order.
    /// </summary>
    public enum Event
    {
        None = -1,
        Kill,
        KillAssist,
        CriticalKillAssist,
        KillStreak5,
        KillStreak10,
        KillStreak25,
        ExpertKill,
        HeadShot,
        Backstab,
        MarksmanHeadshot,
        CapturePoint,
        DefenseKill,
        DoubleKill,
        TripleKill,
        MultiKill,
        AvengerKill,
        SaviorKill
    }

    /// <summary>
    /// Subscribes once per instance. OnLevelWasLoaded removes the handler after any level load.
    /// </summary>
    void Start()
    {
        NetworkManager.networkManager.gameController.onDie += OnUserDie;
    }

    void OnUserDie(DieEvent dieEvent)
    {
        // Nothing is scored while there are no active players, or when the victim (SenderId) or
        // the killer is missing from them.
        if(GameController.gameController.activePlayers == null)
        {
            return;
        }

        if(GameController.gameController.activePlayers.Count <= 0)
        {
            return;
        }

        if(!GameController.gameController.activePlayers.ContainsKey(dieEvent.SenderId))
        {
            return;
        }

        if(!GameController.gameController.activePlayers.ContainsKey(dieEvent.killerId))
        {
            return;
        }

        ScoreMessage(dieEvent);
    }


    private void SendScoreEvent(OnPlayerScoredData p_data)
    {
        Signal<OnPlayerScoredData>.Dispatch(p_data);
    }

    /// <summary>
    /// A death of the local player earns nothing.
    /// </summary>
    private void ScoreMessage(DieEvent p_dieEvent)
    {
        if(p_dieEvent.Sender.isMe)
            return;

        // This one object is reused for every send below, with Event and Points changed before
        // each.
        OnPlayerScoredData eventData = new OnPlayerScoredData();

        // The multi-kill count picks the first event. 2 gives DoubleKill (15), 3 gives TripleKill
        // (30), and 4 or more gives MultiKill (60), each replacing the plain 5-point Kill. A count
        // of 1 or less gives Kill.
        if(p_dieEvent.killer.isMe)
        {
            // multi kill message
            if(p_dieEvent.killerMultiKill > 1)
            {
                // double kill
                if(p_dieEvent.killerMultiKill == 2)
                {
                    eventData.Event = Event.DoubleKill;
                    eventData.Points = DoubleKill;
                }
                // triple kill
                else if(p_dieEvent.killerMultiKill == 3)
                {
                    eventData.Event = Event.TripleKill;
                    eventData.Points = TripleKill;
                }
                // multi kill
                else if(p_dieEvent.killerMultiKill > 3)
                {
                    eventData.Event = Event.MultiKill;
                    eventData.Points = MultiKill;
                }
            }
            // none, just a simple kill bonus
            else
            {
                eventData.Event = Event.Kill;
                eventData.Points = Kill;
            }

            // The kill event always goes first. Each bonus below is an independent check that
            // sends its own event.
            SendScoreEvent(eventData);

            // avenger kill bonus
            if(p_dieEvent.avengerKill)
            {
                eventData.Event = Event.AvengerKill;
                eventData.Points = AvengerKill;
                SendScoreEvent(eventData);
            }

            // savior kill bonus
            if(p_dieEvent.saviorKill)
            {
                eventData.Event = Event.SaviorKill;
                eventData.Points = SaviorKill;
                SendScoreEvent(eventData);
            }

            // defense kill
            if(p_dieEvent.defenseKill)
            {
                eventData.Event = Event.DefenseKill;
                eventData.Points = Defense;
                SendScoreEvent(eventData);
            }

            // if on a killstreak, send the appropriate message
            if(p_dieEvent.killerKillStreak > 0)
            {
                // Only the exact milestones 5, 10 and 25 score, plus every kill beyond 25 as
                // ExpertKill. Example: a streak of 7 sends nothing, and 26 sends ExpertKill (20).
                bool validKillstreak = true;

                // 5 kills
                if(p_dieEvent.killerKillStreak == 5)
                {
                    eventData.Event = Event.KillStreak5;
                    eventData.Points = KillStreak5;
                }
                // 10 kills
                else if(p_dieEvent.killerKillStreak == 10)
                {
                    eventData.Event = Event.KillStreak10;
                    eventData.Points = KillStreak10;
                }
                // 25 kills
                else if(p_dieEvent.killerKillStreak == 25)
                {
                    eventData.Event = Event.KillStreak25;
                    eventData.Points = KillStreak25;
                }
                // more than 25 kills
                else if(p_dieEvent.killerKillStreak > 25)
                {
                    eventData.Event = Event.ExpertKill;
                    eventData.Points = ExpertKill;
                }
                // no valid kill streak
                else
                {
                    validKillstreak = false;
                }

                if(validKillstreak)
                {
                    // KillStreakAmount is set only on this path.
                    eventData.KillStreakAmount = p_dieEvent.killerKillStreak;
                    SendScoreEvent(eventData);
                }
            }
            
            // crit message
            if(p_dieEvent.isHeadshot)
            {
                // headshot
                if(p_dieEvent.headshot == HeadshotType.Headshot)
                {
                    eventData.Event = Event.HeadShot;
                    eventData.Points = HeadShot;
                }
                // marksman headshot
                else if(p_dieEvent.headshot == HeadshotType.MarksmanHeadshot)
                {
                    eventData.Event = Event.MarksmanHeadshot;
                    eventData.Points = MarksmanHeadshot;
                }

                SendScoreEvent(eventData);
            }
            
            // backstab message
            if(p_dieEvent.isBackstab)
            {
                eventData.Event = Event.Backstab;
                eventData.Points = Backstab;
                SendScoreEvent(eventData);
            }
        }
        else // in the case the killer is not me, it might have assisted the kill
        {
            // Each valid assist entry sent by the local player produces CriticalKillAssist (5) or
            // KillAssist (2). Other entries are skipped, and a null list sends nothing.
            List<AdditionalScorer> assisters = p_dieEvent.AdditionalPlayers;
            if(assisters != null)
            {
                foreach(AdditionalScorer scorer in assisters)
                {
                    if(scorer.IsValid() && scorer.isAssist)
                    {
                        // it was me who assisted
                        if(scorer.Sender.isMe)
                        {
                            // critical assist
                            if(scorer.IsCriticalAssist)
                            {
                                eventData.Event = Event.CriticalKillAssist;
                                eventData.Points = CriticalKillAssist;
                            }
                            // standard assist
                            else
                            {
                                eventData.Event = Event.KillAssist;
                                eventData.Points = KillAssist;
                            }

                            SendScoreEvent(eventData);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Unity calls this after a new level loads, and the death handler is then removed.
    /// </summary>
    void OnLevelWasLoaded(int p_level)
    {
        NetworkManager.networkManager.gameController.onDie -= OnUserDie;
    }
}
