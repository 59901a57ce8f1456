/*
 * Removes itself from its GameObject the moment Unity calls Awake.
 */
namespace com.branevia.ballistic.localization {
	using UnityEngine;

	public class LanguageManager : MonoBehaviour {
        
		void Awake () {
			Destroy(this);
		}
	}
}
