/*
 * Sets the rendering path of the cameras in the scene from the entry matching the current quality
 * preset, whenever the options controller announces a preset change. Nothing is applied in Start,
 * so cameras keep their path until the first change.
 */
using UnityEngine;

public class RenderingQuality : MonoBehaviour
{
	[System.Serializable]
	public class RenderingQualityData
	{
		public OptionPresetLevel QualityLevel;
		public RenderingPath RenderingPath;
	}

	public RenderingQualityData VeryLow;
	public RenderingQualityData Low;
	public RenderingQualityData Medium;
	public RenderingQualityData MediumHigh;
	public RenderingQualityData High;
	public RenderingQualityData VeryHigh;

	public Camera[] allCameras; 

	void Start ()
	{
		QCApplication.Instance.Options.onQualityLevelChanged += PresetChanged;
	}

	private void PresetChanged (OptionPresetLevel p_preset)
	{
		UpdateCameras ();
	}

	private void UpdateCameras ()
	{
		// The camera list is rebuilt on each change, so cameras created after Start are included;
		// FindObjectsOfType returns only active objects.
		allCameras = (Camera[])FindObjectsOfType (typeof(Camera));
		// Only Low, Medium and High are handled, each reading its own entry; any other preset
		// changes nothing.
		switch (OptionController.CurrentQualityLevel) {
		case OptionPresetLevel.Low:
			foreach (Camera cam in allCameras) {
				cam.renderingPath = Low.RenderingPath;
			}
			break;
		case OptionPresetLevel.Medium:
			foreach (Camera cam in allCameras) {
				cam.renderingPath = Medium.RenderingPath;
			}
			break;
		case OptionPresetLevel.High:
			foreach (Camera cam in allCameras) {
				cam.renderingPath = High.RenderingPath;
			}
			break;
		}
	}

	void OnDestroy ()
	{
		if (QCApplication.IsValidInstance == false
		    || QCApplication.Instance.Options == null) {
			return;
		}
		
		QCApplication.Instance.Options.onQualityLevelChanged -= PresetChanged;
	}
}
