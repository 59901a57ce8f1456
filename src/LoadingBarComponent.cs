using UnityEngine;

public class LoadingBarComponent : MonoBehaviour 
{
	#region properties

	#region exposed-to-editor

	[SerializeField]
	private UISlider m_sldProgressBar;

	[SerializeField]
	private UILabel m_lblLoadingProgress;

	/// <summary>
	/// Label alpha ramps from 0 to 1 as progress goes from 0 to this value; zero or less leaves
	/// alpha untouched.
	/// </summary>
	[SerializeField]
	private float m_maxAlphaAtProgress;

	[SerializeField]
	private bool m_useLerp;

	[SerializeField]
	private float m_lerpSpeed;

	#endregion

	private float m_currentProgress;
	private float m_targetProgress;
	private float m_progressRatio;

	#endregion

	#region accessors

	public float CurrentValue
	{
		get { return m_currentProgress; }
	}

	#endregion
	
	#region monobehaviour

	private void Start()
	{
		Disable();

		// Update runs only in lerp mode; otherwise SetLoadingProgress updates the bar directly.
		enabled = m_useLerp;
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	private void Update()
	{
		// Ratio reaches 1 after 1 / m_lerpSpeed seconds; e.g. speed 2 takes 0.5 s.
		m_progressRatio += Time.deltaTime * m_lerpSpeed;

		// Clamp ratio
		m_progressRatio = Mathf.Clamp01(m_progressRatio);

		// Modify current progress
		m_currentProgress = Mathf.Lerp(0.0f, m_targetProgress, m_progressRatio);

		UpdateProgress();
	}

	#endregion
	
	#region private-methods

	private void UpdateProgress()
	{
		// Clamp in case of invalid values
		m_currentProgress = Mathf.Clamp01(m_currentProgress);

		// Update the progress bar
		m_sldProgressBar.sliderValue = m_currentProgress;
		
		// Update the log bar label
		if(m_lblLoadingProgress != null)
		{
			if(m_maxAlphaAtProgress > 0)
			{
				// Example: max alpha at 0.2 and progress 0.1 gives alpha 0.5.
				float newAlpha = Mathf.Clamp(m_currentProgress / m_maxAlphaAtProgress, 0.0f, 1.0f);
				m_lblLoadingProgress.alpha = newAlpha;
			}
			
			// Show percentages on loading bar
			m_lblLoadingProgress.text = (int)(m_currentProgress * 100) + "%";
		}
	}

	#endregion

	#region public-methods

	public void SetLoadingProgress(float p_progress, bool p_activateObject = true)
	{
		// When smaller than the current value, don't go back
		if(p_progress < m_targetProgress)
		{
			return;
		}

		// ignore activation
		if(p_activateObject == false)
		{
			// Only the shown value is stored; the target, bar and label are not updated.
			m_currentProgress = p_progress;
			return;
		}

		// Activate the bar and check if it was activated before used
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}

		// Initialize
		if(m_targetProgress > 0)
		{
			// Keeps the displayed value: with current 0.3 and new target 0.6, ratio 0.5 lerps to
			// 0.3 again.
			m_progressRatio = m_currentProgress / p_progress;
		}
		else
		{
			m_progressRatio = 0;
		}

		m_targetProgress = p_progress;

		// when no lerp, set value and update bar
		if(!m_useLerp)
		{
			m_currentProgress = p_progress;
			UpdateProgress();
		}
	}

	#endregion

}
