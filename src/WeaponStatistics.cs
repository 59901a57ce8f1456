/*
 * Collects per-weapon counters for one weapon id. AddKill tallies kills by type, AddAccuracyInfo
 * adds shot totals, and Start followed by Stop adds usage time.
 */
using UnityEngine;

public class WeaponStatistics
{
    public enum WeaponKillType : int
    {
        Kill = 0,
        KillAssist,
        CriticalKillAssist,
        Headshot,
        MarksmanHeadshot,
        SaviorKill,
        AvengerKill
    };

    public string weaponId;

    public int kills;
    public int killAssists;
    public int criticalKillAssists;
    public int headshots;
    public int marksmanHeadshots;
    public int saviorKills;
    public int avengerKills;
    public int friendKills;

    public int shotsFired;
    public int shotsHit;

    private float _startTime;
    public float useTime;

    public WeaponStatistics(string id)
    {
        weaponId = id;
    }

    public void Start()
    {
        _startTime = Time.time;
    }

    public void Stop()
    {
        // Adds the time elapsed since the last Start, and ignores zero or negative spans: Start at
        // 12.0 and Stop at 15.5 add 3.5. Calling Stop twice without a new Start adds the span
        // twice.
        float currentTime = Time.time - _startTime;
        if (currentTime > 0)
        {
            useTime += currentTime;
        }
    }

    public void AddKill(WeaponKillType type)
    {
        // friendKills has no kill type and is not changed here; values outside the switch change
        // nothing.
        switch (type)
        {
            case WeaponKillType.AvengerKill: avengerKills++; break;
            case WeaponKillType.Headshot: headshots++; break;
            case WeaponKillType.KillAssist: killAssists++; break;
            case WeaponKillType.Kill: kills++; break;
            case WeaponKillType.MarksmanHeadshot: marksmanHeadshots++; break;
            case WeaponKillType.SaviorKill: saviorKills++; break;
            case WeaponKillType.CriticalKillAssist: criticalKillAssists++; break;
        }
    }

    public void AddAccuracyInfo(int shots, int hits)
    {
        shotsFired += shots;
        shotsHit += hits;
    }
}
