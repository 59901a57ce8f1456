/*
 * Shows or hides its GameObject according to the current quality preset, and checks again each
 * time the options controller raises its quality-change event.
 */
using UnityEngine;

public class QualityDependentObject : MonoBehaviour
{
	public bool EnableForVeryLow;
	public bool EnableForMedium;
	public bool EnableForHigh;

	private bool m_initialized;

	void Awake ()
	{
		Initialize ();
	}

	public void Initialize ()
	{
		// The flag lets Initialize be called more than once, from Awake or elsewhere, while
		// subscribing only once.
		if (m_initialized) {
			return;
		}
		
		m_initialized = true;
		QCApplication.Instance.Options.onQualityLevelChanged += OnPresetChanged;
		UpdateObject ();
	}

	private void UpdateObject ()
	{
		// Unity's overloaded equality reports a destroyed component as null; in that case the
		// handler unsubscribes itself.
		if (this == null) {
			QCApplication.Instance.Options.onQualityLevelChanged -= OnPresetChanged;
			return;
		}

		// EnableForVeryLow is the flag used for the Low preset; any other preset leaves the active
		// state as it is.
		switch (OptionController.CurrentQualityLevel) {
		case OptionPresetLevel.Low:
			gameObject.SetActive (EnableForVeryLow);
			break;
		case OptionPresetLevel.Medium:
			gameObject.SetActive (EnableForMedium);
			break;
		case OptionPresetLevel.High:
			gameObject.SetActive (EnableForHigh);
			break;
		}
	}

	void OnPresetChanged (OptionPresetLevel p_newPreset)
	{
		UpdateObject ();
	}

	void OnDestroy ()
	{
		if (QCApplication.IsValidInstance == false
		    || QCApplication.Instance.Options == null) {
			return;
		}
		
		QCApplication.Instance.Options.onQualityLevelChanged -= OnPresetChanged;
	}
}
