/*
 * Turns a server capture-point message into a read-only event. The constructor maps the optional
 * "o" flag to an owner and reads the point name from "n". It then pairs the "c" id array with the
 * "p" score array into scorers through GetCapturers. ToEsObject refuses to serialize, and IsValid
 * depends only on a point name having arrived.
 */
using System.Collections.Generic;

public partial class CapturePointEvent : INetworkEvent
{
    #region internal constants

    public const string POINT_OWNER = "o";
    public const string POINT_NAME = "n";
    public const string POINT_CAPTURERS = "c";
    public const string POINT_CAPTURERS_SCORES = "p";

    #endregion

    #region internal members

    PointOwner m_owner;
    string m_pointName;

    List<AdditionalScorer> m_capturers;

    #endregion

    #region constructors

    public CapturePointEvent( Electrotank.Electroserver5.Api.EsObject data)
    {
        // With no "o" key the point is neutral; when the key is present, true maps to MFA and
        // false to SMOKES.
        m_owner = (data.variableExists( POINT_OWNER ))? (data.getBoolean( POINT_OWNER))? PointOwner.MFA : PointOwner.SMOKES : PointOwner.NEUTRAL;
        m_pointName = data.getString(POINT_NAME, string.Empty);
        GetCapturers( data.getIntegerArray(POINT_CAPTURERS, null), data.getIntegerArray(POINT_CAPTURERS_SCORES, null));
    }

    #endregion

    #region Regular Properties

    public PointOwner Owner
    {
        get { return m_owner; }
    }

    public string PointName
    {
        get { return m_pointName; }
    }

    public List<AdditionalScorer> Capturers
    {
        // Callers get null instead of an empty list, both when no capturers arrived and when
        // GetCapturers rejected the arrays.
        get { return (m_capturers != null && m_capturers.Count > 0)? m_capturers : null; }
    }

    #endregion

    #region protected implementation
    /// <summary>
    /// Builds one scorer per index by pairing ids[i] with scores[i], so ids [4, 9] with scores [10,
    /// 25] give scorers (4, 10) and (9, 25).
    /// </summary>
    protected void GetCapturers(int[] ids, int[] scores)
    {
        if (ids == null || scores == null)
        {
            return;
        }

        int idCount, scoreCount;
        idCount = ids.Length;
        scoreCount = scores.Length;

        // Arrays of different lengths, such as 2 ids and 1 score, are dropped whole and
        // m_capturers stays null.
        if (idCount != scoreCount)
        {
            return;
        }

        m_capturers = new List<AdditionalScorer>();

        for (int i = 0; i < idCount; i++)
        {
            m_capturers.Add(new AdditionalScorer(ids[i], scores[i]));
        }
    }

    #endregion

    #region public interface default implementation

    public override string ToString()
    {
        return string.Format("[CapturePointEvent: Owner={0}, PointName={1}, Capturers={2}]", Owner, PointName, Capturers);
    }
    #endregion

    #region INetworkEvent

    /// <summary>
    /// Valid when the server named the point; a missing "n" leaves the name empty.
    /// </summary>
    public bool IsValid()
    {
        return !string.IsNullOrEmpty(m_pointName);
    }

    public Electrotank.Electroserver5.Api.EsObject ToEsObject()
    {
        throw new System.NotSupportedException();
    }

    #endregion
}
