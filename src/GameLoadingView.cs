/*
 * Loading screen view that wraps a progress bar, a loading label and a queue label. Hide is
 * overridden to send OnClick to a call-out object. The queue label is made inactive in Start, and
 * setting or clearing its text does not change that state.
 */
using UnityEngine;

public class GameLoadingView : BallisticScreen
{
    [SerializeField]
    private GameObject m_callOutObject;
    [SerializeField]
    private LoadingBarComponent m_loadingBar;
	[SerializeField]
	private UILabel m_loadingLabel;
	[SerializeField]
	private UILabel m_queueLabel;

    private bool m_textsVisible;

	protected override void Start()
	{
		base.Start();
		m_queueLabel.gameObject.SetActive(false);
	}
	
    public void ShowLoadingTexts(bool visible)
    {
        m_textsVisible = false;

		m_loadingLabel.gameObject.SetActive(false);
    }

	public float LoadingProgress
	{
		get { return m_loadingBar.CurrentValue; }
	}

    /// <summary>
    /// The second argument to the bar is always false here.
    /// </summary>
    public void SetLoadingProgress(float p_progress)
    {
        m_loadingBar.SetLoadingProgress(p_progress, false);
    }

    public void SetLoadingText(string p_loadingText)
    {
        // Shows the text only while m_textsVisible is set; otherwise the label is emptied.
        m_loadingLabel.text = m_textsVisible ? p_loadingText : string.Empty;
    }

	public void SetQueueText(string p_queueText)
	{
		m_queueLabel.text = p_queueText;
	}

	/// <summary>
	/// Only empties the text; the label's active state is left unchanged.
	/// </summary>
	public void HideQueueText()
	{
		m_queueLabel.text = string.Empty;
	}

    /// <summary>
    /// Sends OnClick to the call-out object; the base Hide is not called.
    /// </summary>
    public override void Hide()
    {
        m_callOutObject.SendMessage("OnClick");
    }
}
