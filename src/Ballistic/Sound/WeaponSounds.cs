/*
 * Inspector component on a weapon that holds its first-person, third-person and common sound-group
 * prefabs, plus the distances separating near, medium and far shots. MasterAudioWeaponSoundManager
 * reads these fields when it initialises the weapon.
 */
using UnityEngine;

namespace Ballistic.Sound
{
    [ExecuteInEditMode()]
    public class WeaponSounds : MonoBehaviour
    {
        public DynamicSoundGroupCreator SoundsPrefabFirst;
        public DynamicSoundGroupCreator SoundsPrefabThird;
        public DynamicSoundGroupCreator SoundsPrefabCommon;
        
        /// <summary>
        /// Default distances, copied into DistanceThresholds by the manager.
        /// </summary>
        public float MediumDistanceThreshold = 5.0f;
        public float FarDistanceThreshold = 15.0f;
        
        /// <summary>
        /// Instantiates each assigned prefab as a child at zero local offset, the same placement
        /// InitForWeapon uses; unassigned prefabs are skipped.
        /// </summary>
        private void Initialize()
        {
            if(SoundsPrefabFirst != null)
            {
                System.Object temp = UnityEngine.Object.Instantiate(SoundsPrefabFirst);
                DynamicSoundGroupCreator cgc = temp as DynamicSoundGroupCreator;
                cgc.transform.parent = transform;
                cgc.transform.localPosition = Vector3.zero;
            }

            if(SoundsPrefabThird != null)
            {
                System.Object temp = UnityEngine.Object.Instantiate(SoundsPrefabThird);
                DynamicSoundGroupCreator cgc = temp as DynamicSoundGroupCreator;
                cgc.transform.parent = transform;
                cgc.transform.localPosition = Vector3.zero;
            }

            if(SoundsPrefabCommon != null)
            {
                System.Object temp = UnityEngine.Object.Instantiate(SoundsPrefabCommon);
                DynamicSoundGroupCreator cgc = temp as DynamicSoundGroupCreator;
                cgc.transform.parent = transform;
                cgc.transform.localPosition = Vector3.zero;
            }
        }
    }
}
