/*
 * Dispatches OnWeaponInitializedData; MasterAudioSoundManager listens to set up weapon sounds.
 */
using UnityEngine;

namespace Ballistic.Signals.Weapons
{
	class OnWeaponInitialized : Ballistic.Signalling.Signal< OnWeaponInitializedData >
	{
	}
}
