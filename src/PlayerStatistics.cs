/*
 * Reads one player's match statistics from an Electroserver EsObject. The constructor pulls byte,
 * boolean and integer arrays stored under fixed keys. Each property returns the array entry at its
 * enum position, and the pin properties turn counts into small award levels using integer division
 * and clamping. ClassStatistics is a separate point tally that Reset zeroes.
 */
using System;
using System.Collections.Generic;
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class ClassStatistics
{
    public int points;

    public ClassStatistics()
    {
        points = 0;
    }

    public void Reset()
    {
        points = 0;
    }
}

[Serializable]
public class PlayerStatistics
{
    /// <summary>
    /// Values are array positions, so reordering or renumbering them changes which entry each
    /// property reads. Positions 16 to 25 have no property in this class.
    /// </summary>
    private enum ByteValue : int
    {
        Kills = 0,
        FriendKills = 1,
        Deaths = 2,
        KillAssists = 3,
        CriticalKillAssists = 4,
        KillStreakOf5 = 5,
        KillStreakOf10 = 6,
        KillStreakOf25 = 7,
        ExpertKills = 8,
        HeadShots = 9,
        MarksmanHeadShots = 10,
        DoubleKills = 11,
        TripleKills = 12,
        MultiKills = 13,
        AvengerKills = 14,
        SaviourKills = 15,
        AssaultRifleKills = 16,
        SubmachineGunKills = 17,
        MachineGunKills = 18,
        SniperRifleKills = 19,
        ShotgunKills = 20,
        GrenadeLauncherKills = 21,
        HandgunKills = 22,
        MeleeKills = 23,
        ExplosiveKills = 24,
        MachinePistolKills = 25,
        Captures = 26,
        DefenseKills = 27,
        HighestStreak = 28
    };

    private enum BoolValue : int
    {
        AcePin = 0,
        DMWinner = 1,
        MatchEndReward = 2,
        MercenaryPayment = 3
    };

    private enum IntegerValue : int
    {
        TotalPoints = 0,
        GamePoints = 1,
        TotalMoneyEarned = 2,
        Rating = 3,
        XPTimeBoostPoints = 4,
        XpBoost = 5,
        CreditTimeBoostMoney = 6,
        CreditBoost = 7,
        GameMoneyEarned = 8,
        LongestLife = 9
    };

    /// <summary>
    /// Keys of the three arrays in the EsObject; WEAPON_XP_DATA_KEY is not read by the constructor.
    /// </summary>
    private const string BYTE_DATA_KEY = "a";
    private const string BOOLEAN_DATA_KEY = "b";
    private const string INT_DATA_KEY = "c";
    private const string WEAPON_XP_DATA_KEY = "d";

    private byte[] m_byteArray;
    private int[] m_integerArray;
    private bool[] m_booleanArray;

    /// <summary>
    /// The constructor leaves this unset, so it stays null until assigned.
    /// </summary>
    public Dictionary<string, int> WeaponXPData;

    public PlayerStatistics(EsObject p_data)
    {
        // Properties index these arrays without checks, so each must hold at least 29 bytes, 4
        // booleans and 10 integers to cover its highest enum position.
        m_byteArray = p_data.getByteArray(BYTE_DATA_KEY, null);
        m_booleanArray = p_data.getBooleanArray(BOOLEAN_DATA_KEY, null);
        m_integerArray = p_data.getIntegerArray(INT_DATA_KEY, null);
    }

    public int Kills
    {
        get
        {
            // Byte entries are unsigned, so each of these counts ranges from 0 to 255.
            return m_byteArray[(int)ByteValue.Kills];
        }
    }

    public int FriendKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.FriendKills];
        }
    }

    public int Deaths
    {
        get
        {
            return m_byteArray[(int)ByteValue.Deaths];
        }
    }

    public int KillAssists
    {
        get
        {
            return m_byteArray[(int)ByteValue.KillAssists];
        }
    }

    public int CriticalKillAssists
    {
        get
        {
            return m_byteArray[(int)ByteValue.CriticalKillAssists];
        }
    }


    public int KillStreaksOf5
    {
        get
        {
            return m_byteArray[(int)ByteValue.KillStreakOf5];
        }
    }

    public int KillStreaksOf10
    {
        get
        {
            return m_byteArray[(int)ByteValue.KillStreakOf10];
        }
    }

    public int KillStreakOf25
    {
        get
        {
            return m_byteArray[(int)ByteValue.KillStreakOf25];
        }
    }

    public int ExpertKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.ExpertKills];
        }
    }

    public int HeadShots
    {
        get
        {
            return m_byteArray[(int)ByteValue.HeadShots];
        }
    }

    public int MarksmanHeadShots
    {
        get
        {
            return m_byteArray[(int)ByteValue.MarksmanHeadShots];
        }
    }

    public int DoubleKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.DoubleKills];
        }
    }

    public int TripleKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.TripleKills];
        }
    }

    public int MultiKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.MultiKills];
        }
    }

    public int AvengerKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.AvengerKills];
        }
    }

    public int SaviourKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.SaviourKills];
        }
    }

    public int Captures
    {
        get
        {
            return m_byteArray[(int)ByteValue.Captures];
        }
    }

    public int DefenseKills
    {
        get
        {
            return m_byteArray[(int)ByteValue.DefenseKills];
        }
    }

    public int HighestStreak
    {
        get
        {
            return m_byteArray[(int)ByteValue.HighestStreak];
        }
    }

    public bool AcePin
    {
        get
        {
            return m_booleanArray[(int)BoolValue.AcePin];
        }
    }

    public bool DMWinner
    {
        get
        {
            return m_booleanArray[(int)BoolValue.DMWinner];
        }
    }

    public bool MatchEndReward
    {
        get
        {
            return m_booleanArray[(int)BoolValue.MatchEndReward];
        }
    }

    public bool MercenaryPayment
    {
        get
        {
            return m_booleanArray[(int)BoolValue.MercenaryPayment];
        }
    }

    public int TotalPoints
    {
        get
        {
            return m_integerArray[(int)IntegerValue.TotalPoints];
        }
    }

    public int GamePoints
    {
        get
        {
            return m_integerArray[(int)IntegerValue.GamePoints];
        }
    }

    public int TotalMoneyEarned
    {
        get
        {
            return m_integerArray[(int)IntegerValue.TotalMoneyEarned];
        }
    }

    public int Rating
    {
        get
        {
            return m_integerArray[(int)IntegerValue.Rating];
        }
    }

    public int XPTimeBoostPoints
    {
        get
        {
            return m_integerArray[(int)IntegerValue.XPTimeBoostPoints];
        }
    }

    public int XpBoost
    {
        get
        {
            return m_integerArray[(int)IntegerValue.XpBoost];
        }
    }

    public int CreditTimeBoostMoney
    {
        get
        {
            return m_integerArray[(int)IntegerValue.CreditTimeBoostMoney];
        }
    }

    public int CreditBoost
    {
        get
        {
            return m_integerArray[(int)IntegerValue.CreditBoost];
        }
    }

    public int GameMoneyEarned
    {
        get
        {
            return m_integerArray[(int)IntegerValue.GameMoneyEarned];
        }
    }

    public int LongestLife
    {
        get
        {
            return m_integerArray[(int)IntegerValue.LongestLife];
        }
    }
    public int KillAssistPin
    {
        get
        {
            // Integer division means the pin needs 3 combined assists: 2 plus 1 gives 1, 2 plus 0
            // gives 0, and the result never exceeds 1.
            return Mathf.Clamp((KillAssists + CriticalKillAssists) / 3, 0, 1);
        }
    }

    public int SaviourKillPin
    {
        get
        {
            // One pin for 2 or more saviour kills, otherwise none.
            return Mathf.Clamp(SaviourKills / 2, 0, 1);
        }
    }

    public int AvengerKillPin
    {
        get
        {
            return Mathf.Clamp(AvengerKills / 2, 0, 1);
        }
    }

    public int MarksmanPin
    {
        get
        {
            // One pin for 5 or more marksman headshots.
            return Mathf.Clamp(MarksmanHeadShots / 5, 0, 1);
        }
    }

    public int CapturePin
    {
        get
        {
            // One level per 2 captures, capped at 3: 5 captures give 2, and 7 or more give 3.
            return Mathf.Clamp(Captures / 2, 0, 3);
        }
    }

    public float KDRatio
    {
        get
        {
            // With no deaths the kill count itself is returned; 10 kills and 4 deaths give 2.5.
            return ((Deaths > 0) ? ((float)(Kills) / (float)Deaths) : Kills);
        }
    }
}
