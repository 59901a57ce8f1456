/// <summary>
/// A player who scored on the side of an event: an assister of a kill (DieEvent) or a capturer of
/// a point (CapturePointEvent), with the points earned for it.
/// </summary>
public class AdditionalScorer
{
	private readonly int m_gameClientId;
	private readonly int m_score;
	private readonly GameClient m_sender;

	public AdditionalScorer(int p_gameClientId, int p_score)
	{
		m_gameClientId = p_gameClientId;
		m_score = p_score;
		m_sender = NetworkManager.networkManager.gameController.GetClient(p_gameClientId);
	}

	/// <summary>
	/// The scoring player's game client; null when the id is not a client of the room.
	/// </summary>
	public GameClient Sender
	{
		get { return m_sender; }
	}

	/// <summary>
	/// Whether the points earned make an assist (at least ScoreSystem.KillAssist).
	/// </summary>
	public bool isAssist
	{
		get { return m_score >= ScoreSystem.KillAssist; }
	}

	/// <summary>
	/// Whether the points earned make a critical assist (at least ScoreSystem.CriticalKillAssist).
	/// </summary>
	public bool IsCriticalAssist
	{
		get { return m_score >= ScoreSystem.CriticalKillAssist; }
	}

	public bool IsValid()
	{
		return m_sender != null;
	}

	public override string ToString()
	{
		return "[AdditionalScorer: id=" + m_gameClientId + ", score=" + m_score + "]";
	}
}
