// Stand-in for Master Audio (DarkTonic): DynamicSoundGroupCreator, which adds its sound groups to the Master Audio object.
using UnityEngine;

/// <summary>
/// Holds DynamicSoundGroup children (each with SoundGroupVariation children). CreateItems makes,
/// for each group, a sound group of the same name under MasterAudio.Instance with copies of the
/// group's variations.
/// </summary>
public class DynamicSoundGroupCreator : MonoBehaviour
{
	public void CreateItems()
	{
		Transform root = MasterAudio.Instance.transform;
		foreach (DynamicSoundGroup group in GetComponentsInChildren<DynamicSoundGroup>(true))
		{
			GameObject soundGroup = new GameObject(group.name);
			soundGroup.transform.parent = root;
			foreach (SoundGroupVariation variation in group.GetComponentsInChildren<SoundGroupVariation>(true))
			{
				GameObject copy = (GameObject)Instantiate(variation.gameObject);
				copy.name = variation.name;
				copy.transform.parent = soundGroup.transform;
			}
		}
	}
}
