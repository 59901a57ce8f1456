/*
 * Hands out one texture, assigned in the inspector, through a static instance that is set on
 * Awake.
 */
using UnityEngine;

public class ImageManager : MonoBehaviour {
	public static ImageManager Instance;

	[SerializeField] private Texture m_defaultFriendTexture;

	// Use this for initialization
	void Awake () {
		Instance = this;
	}

	public Texture GetDefaultFriendIcon()
	{
		return m_defaultFriendTexture;
	}
}
