/*
 * Keeps an ordered list of level upper limits, one per bracket, and converts between bracket
 * indices and level ranges. Bracket i runs from the previous bracket's upper limit plus one up to
 * its own limit, and bracket 0 always starts at level 1. When the list is null, each lookup has
 * its own fallback: lower limit 1, bracket 0, count 0, and an upper limit taken from the first
 * HeroXPCurveSettings in the shared SettingsContainer. Indices outside the list give 0, except
 * that the lower limit of bracket 0 is always 1.
 */
using com.branevia.platform;
using System.Collections.Generic;
using com.branevia.ballistic.model.settings;

// This Settings is responsible for contains the Level Bracket values
public class LevelBracketSettings : com.branevia.ballistic.model.settings.BaseSettings
{
    private List<int> m_bracketUpperLimits;

    public LevelBracketSettings( int[] p_bracketUpperLimits ) : base( com.branevia.ballistic.model.settings.SettingType.LevelBracket )
    {
        // Copies the array, so later edits to the caller's array do not change the brackets.
        m_bracketUpperLimits = new List< int >( p_bracketUpperLimits );
    }

    /// <summary>
    /// Returns the internal list itself, so any change a caller makes to it changes every later
    /// bracket lookup.
    /// </summary>
    public List<int> GetBracketUpperLimits()
    {
        return m_bracketUpperLimits;
    }

    /// <summary>
    /// With limits [10, 20, 30], bracket 1 starts at 10 + 1 = 11. The index check comes after the
    /// bracket-0 case, so bracket 0 gives 1 even when the list is empty.
    /// </summary>
    public int GetLowerLimitForBracket( int p_bracket )
    {
        if( p_bracket == 0 || m_bracketUpperLimits == null )
        {
            return 1;
        }
        if( p_bracket < 0 || p_bracket >= m_bracketUpperLimits.Count )
        {
            return 0;
        }
        return m_bracketUpperLimits[ p_bracket - 1 ] + 1;
    }

    public int GetUpperLimitForBracket( int p_bracket )
    {
        if( m_bracketUpperLimits == null )
        {
            // With no limits there is one open bracket, and its top is the hero level cap.
            return com.branevia.platform.SettingsContainer.Instance.GetSettingsOfType<HeroXPCurveSettings>()[0].GetMaxLevel();
        }
        if( p_bracket < 0 || p_bracket >= m_bracketUpperLimits.Count )
        {
            return 0;
        }
        return m_bracketUpperLimits[ p_bracket ];
    }

    /// <summary>
    /// Returns the first bracket whose limit is at least the level. With [10, 20, 30], level 15
    /// gives 1 and level 45 gives 2, because levels above the last limit fall into the last
    /// bracket. An empty list gives -1.
    /// </summary>
    public int GetBracketForLevel( int p_level )
    {
        if( m_bracketUpperLimits == null )
        {
            return 0;
        }
        for( int i = 0; i < m_bracketUpperLimits.Count; i++ )
        {
            if( p_level <= m_bracketUpperLimits[ i ] )
            {
                return i;
            }
        }
        return m_bracketUpperLimits.Count - 1;
    }

    public int GetBracketCount()
    {
        return m_bracketUpperLimits == null?0:m_bracketUpperLimits.Count;
    }

    public override string ToString()
    {
        if( m_bracketUpperLimits == null )
        {
            return "[LevelBracketSettings(m_bracketUpperLimits=null)]";
        }
        string[] array = new string[ m_bracketUpperLimits.Count ];
        for( int i = 0; i < m_bracketUpperLimits.Count; i++ )
        {
            array[ i ] = m_bracketUpperLimits[ i ].ToString();
        }
        return string.Format( "[LevelBracketSettings(m_bracketUpperLimits=[" + string.Join( ", ", array ) + "])]" );
    }
}
