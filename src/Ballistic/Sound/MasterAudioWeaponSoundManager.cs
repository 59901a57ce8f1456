/*
 * Loads weapon sound groups into MasterAudio and plays them by weapon event. ResetData removes
 * every group this manager registered and builds empty lookups, so it must run before any other
 * method. InitForWeapon instantiates a weapon's perspective and common DynamicSoundGroupCreator
 * prefabs and prefixes their group names with the weapon name. It then records which MasterAudio
 * groups serve each event key, each variation's starting intro delay and the projectile-hit group
 * for each material tag. The PlaySound overloads look up an event key such as rifle_shoot_near,
 * can rescale intro delays by a speed factor, and play every group listed for that key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Ballistic.Sound
{
    public class MasterAudioWeaponSoundManager
    {
        /// <summary>
        /// Distances copied from WeaponSounds when a weapon is initialised. The manager only stores
        /// and returns them, so choosing between near, medium and far shots is left to the caller.
        /// </summary>
        internal struct DistanceThresholds
        {
            public float DistanceForMedium;
            public float DistanceForFar;
        }
        
        private Dictionary<string, DistanceThresholds> m_distanceThresholds;
        /// <summary>
        /// Maps an event key (weapon name, underscore, event) to the MasterAudio group names that
        /// play for it. One event can hold several groups.
        /// </summary>
        private Dictionary<string, List<string>> m_soundGroups;
        /// <summary>
        /// Variations per event key, collected only from the first group registered under that key.
        /// These are the variations whose intro delay PlaySound rescales.
        /// </summary>
        private Dictionary<string, List<SoundGroupVariation>> m_soundVariations;
        /// <summary>
        /// Intro delay each variation had when it was registered. Speed scaling always starts from
        /// this value rather than from the last scaled one.
        /// </summary>
        private Dictionary<SoundGroupVariation, float> m_originalDelays;
        /// <summary>
        /// Maps a weapon name to a material tag, and the tag to a projectile-hit group name.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_projectileSounds;
        /// <summary>
        /// Groups found in MasterAudio on behalf of this manager, removed again on the next
        /// ResetData.
        /// </summary>
        private List<GameObject> m_createdGroups;
        /// <summary>
        /// Per-weapon flags, kept separately for first person, third person and the common prefab.
        /// Each set is instantiated once per weapon until the next reset.
        /// </summary>
        private Dictionary<string, bool> m_inittedForFirst;
        private Dictionary<string, bool> m_inittedForThird;
        private Dictionary<string, bool> m_inittedCommon;

        /// <summary>
        /// Removes every recorded group from MasterAudio, then replaces all lookups with empty
        /// ones. On the first call m_createdGroups is still null, so nothing is removed.
        /// </summary>
        internal void ResetData()
        {
            if(m_createdGroups != null)
            {
                foreach(GameObject soundGroup in m_createdGroups)
                {
                    // A destroyed GameObject compares equal to null under Unity's overloaded
                    // equality, so groups that are already gone are logged and skipped.
                    if(soundGroup != null && soundGroup.transform != null)
                    {
                        MasterAudio.RemoveSoundGroup(soundGroup.transform);
                    }
                    else
                    {
                        Debug.LogWarning("[MasterAudioWeaponSoundManager::ResetData] Sound group to be removed was null!");
                    }
                }
            }

            m_distanceThresholds = new Dictionary<string, DistanceThresholds>();
            m_soundGroups = new Dictionary<string, List<string>>();
            m_soundVariations = new Dictionary<string, List<SoundGroupVariation>>();
            m_originalDelays = new Dictionary<SoundGroupVariation, float>();
            m_projectileSounds = new Dictionary<string, Dictionary<string,string>>();
            m_createdGroups = new List<GameObject>();
            m_inittedForFirst = new Dictionary<string,bool>();
            m_inittedForThird = new Dictionary<string,bool>();
            m_inittedCommon = new Dictionary<string,bool>();
        }

        /// <summary>
        /// Throws KeyNotFoundException if InitForWeapon has not run for this weapon since the last
        /// reset.
        /// </summary>
        internal DistanceThresholds GetDistanceThresholdsForWeapon(string p_weaponName)
        {
            return m_distanceThresholds[p_weaponName];
        }

        /// <summary>
        /// Runs up to two independent passes: a perspective pass once per weapon for each of first
        /// and third person, and a common pass once per weapon. Calling it again for a weapon and
        /// perspective that are already initialised does nothing.
        /// </summary>
        internal void InitForWeapon(string p_weaponName, Transform p_weaponRoot, bool p_isFirstPerson)
        {
            var m_inittedSpecificRef = (p_isFirstPerson) ? m_inittedForFirst : m_inittedForThird;
            
            // Uses the first WeaponSounds found under the root, inactive objects included. If
            // there is none, indexing element 0 throws.
            WeaponSounds weaponSounds = p_weaponRoot.GetComponentsInChildren<WeaponSounds>(true)[0];
            if(!m_inittedSpecificRef.ContainsKey(p_weaponName) || !m_inittedSpecificRef[p_weaponName])
            {
                // Overwritten on every perspective pass with the values of the WeaponSounds found
                // above.
                m_distanceThresholds[p_weaponName] = new DistanceThresholds()
                {
                    DistanceForMedium = weaponSounds.MediumDistanceThreshold,
                    DistanceForFar = weaponSounds.FarDistanceThreshold
                };
                
                DynamicSoundGroupCreator m_soundsPrefab = null;
                
                if(p_isFirstPerson && weaponSounds.SoundsPrefabFirst != null)
                {
                    m_soundsPrefab = weaponSounds.SoundsPrefabFirst;
                }
                else if(!p_isFirstPerson && weaponSounds.SoundsPrefabThird != null)
                {
                    m_soundsPrefab = weaponSounds.SoundsPrefabThird;
                }
                
                // With no prefab for this perspective, no groups are registered, but the
                // perspective is still marked as initialised below.
                if(m_soundsPrefab != null)
                {
                    DynamicSoundGroupCreator newPrefab = UnityEngine.Object.Instantiate(m_soundsPrefab) as DynamicSoundGroupCreator;
                    newPrefab.transform.parent = weaponSounds.transform;
                    newPrefab.transform.localPosition = Vector3.zero;

                    DynamicSoundGroup[] groups = newPrefab.GetComponentsInChildren<DynamicSoundGroup>(true);
                    foreach(DynamicSoundGroup group in groups)
                    {
                        // Prefixing keeps names unique across weapons and forms the keys matched
                        // below: for weapon rifle, a group named shoot_near_a becomes
                        // rifle_shoot_near_a. Names already starting with the weapon name are left
                        // alone, so they are never prefixed twice.
                        if(!group.name.StartsWith(p_weaponName))
                        {
                            group.name = p_weaponName + "_" + group.name;
                        }
                    }
                    
                    // Groups are searched for under the MasterAudio root only after CreateItems. A
                    // group that is not found there is logged and skipped.
                    newPrefab.CreateItems();

                    // Gather all of our sound groups
                    string[] validEvents = new string[]
                    {
                        "draw",
                        "quickDraw",
                        "aim_in",
                        "aim_out",
                        "aim_shoot",
                        "shoot_1st",
                        "shoot_near",
                        "shoot_medium",
                        "shoot_far",
                        "reload_step0",
                        "reload_step1",
                        "reload_step2",
                        "reload_step3",
                        "reload_step4",
                        "reload_step5"
                    };

                    DynamicSoundGroup[] soundGroups = newPrefab.GetComponentsInChildren<DynamicSoundGroup>(true);
                    foreach(DynamicSoundGroup group in soundGroups)
                    {
                        // Transform.Find with a plain name searches only the direct children of
                        // the MasterAudio object.
                        Transform foundSoundGroup = MasterAudio.Instance.transform.Find(group.name);

                        if(foundSoundGroup == null)
                        {
                            System.Text.StringBuilder errorBuilder = new System.Text.StringBuilder();
                            errorBuilder.Append("[MasterAudioWeaponSoundManager::InitForWeapon] Error initializing sound group ").Append(group.name).AppendLine();
                            errorBuilder.AppendLine("---> Sound group was not found in MasterAudio root!");
                            Debug.LogError(errorBuilder.ToString());
                        }
                        else
                        {
                            m_createdGroups.Add(foundSoundGroup.gameObject);
                            
                            // Find if this is a relevant sound (in the 'validEvents' list above) and append it to the list
                            // of sounds triggered by it
                            foreach(string e in validEvents)
                            {
                                string soundGroupKey = p_weaponName + "_" + e;
                                
                                // Uses a prefix match; the first match in list order wins and the
                                // loop breaks, so one group serves at most one event. Example:
                                // rifle_reload_step2_b matches only rifle_reload_step2. A group
                                // matching no event stays recorded for removal but is never played
                                // through PlaySound.
                                if(foundSoundGroup.name.StartsWith(soundGroupKey))
                                {
                                    List<string> currentEventSounds;
                                    if(!m_soundGroups.TryGetValue(soundGroupKey, out currentEventSounds))
                                    {
                                        currentEventSounds = new List<string>();
                                        m_soundGroups[soundGroupKey] = currentEventSounds;
                                    }
                                    
                                    currentEventSounds.Add(foundSoundGroup.name);
                                    
                                    List<SoundGroupVariation> variations;
                                    // Variations and baseline delays are read only when the key is
                                    // first created. A second group under the same key adds its
                                    // name to m_soundGroups but not its variations.
                                    if(!m_soundVariations.TryGetValue(soundGroupKey, out variations))
                                    {
                                        variations = new List<SoundGroupVariation>();
                                        m_soundVariations[soundGroupKey] = variations;
                                        
                                        SoundGroupVariation[] sgVariations = foundSoundGroup.GetComponentsInChildren<SoundGroupVariation>();
                                        foreach(SoundGroupVariation sgVariation in sgVariations)
                                        {
                                            variations.Add(sgVariation);
                                            // introSilenceMin is taken as the baseline; PlaySound
                                            // later sets both min and max from it.
                                            m_originalDelays[sgVariation] = sgVariation.introSilenceMin;
                                        }
                                    }
                                    
                                    break;
                                }
                            }
                        }
                    }
                }   
                
                m_inittedSpecificRef[p_weaponName] = true;
            }

            // The common pass is tracked apart from perspective, so common groups and projectile
            // sounds are created once, by whichever perspective initialises the weapon first.
            if(!m_inittedCommon.ContainsKey(p_weaponName) || !m_inittedCommon[p_weaponName])
            {
                // Add throws on an existing key. It is reached only while the common flag is
                // unset, and ResetData clears both together.
                m_projectileSounds.Add(p_weaponName, new Dictionary<string, string>());

                // Without a common prefab the weapon keeps an empty projectile map, so
                // PlayProjectileHitForTag plays nothing for it.
                if(weaponSounds.SoundsPrefabCommon != null)
                {
                    DynamicSoundGroupCreator newPrefab = UnityEngine.Object.Instantiate(weaponSounds.SoundsPrefabCommon) as DynamicSoundGroupCreator;
                    newPrefab.transform.parent = weaponSounds.transform;
                    newPrefab.transform.localPosition = Vector3.zero;

                    // prefix our data with the weapon name
                    DynamicSoundGroup[] groups = newPrefab.GetComponentsInChildren<DynamicSoundGroup>(true);
                    foreach(DynamicSoundGroup group in groups)
                    {
                        if(!group.name.StartsWith(p_weaponName))
                        {
                            group.name = p_weaponName + "_" + group.name;
                        }
                    }
                    
                    newPrefab.CreateItems();
                    
                    DynamicSoundGroup[] soundGroups = newPrefab.GetComponentsInChildren<DynamicSoundGroup>(true);
                    foreach(DynamicSoundGroup group in soundGroups)
                    {
                        Transform foundSoundGroup = MasterAudio.Instance.transform.Find(group.name);

                        if(foundSoundGroup == null)
                        {
                            Debug.LogError("[MasterAudioWeaponSoundManager::InitForWeapon] Error initializing common sound group " + group.name);
                            Debug.LogError("---> Sound group was not found in MasterAudio root!");
                        }
                        else
                        {
                            // Common groups are recorded only for cleanup; they are not entered
                            // under any event key.
                            m_createdGroups.Add(foundSoundGroup.gameObject); 
                        }
                    }
                    
                    // Figure out our projectile sounds
                    // NOTE: We fallback to "default" group if the tag has no entry
                    Transform defaultSound = MasterAudio.Instance.transform.Find(p_weaponName + "_projectile_hit");

                    // Fallback order: the weapon_projectile_hit group if present, otherwise the
                    // group of the first tag in MaterialTags.All that has one. Example: if rifle
                    // has only rifle_projectile_hit_metal, metal becomes the default and every
                    // other tag maps to it.
                    foreach(string tag in World.MaterialTags.All)
                    {
                        Transform group = MasterAudio.Instance.transform.Find(p_weaponName + "_projectile_hit_" + tag);
                        
                        if(group != null)
                        {
                            if(defaultSound == null)
                            {
                                defaultSound = group;
                            }

                            m_projectileSounds[p_weaponName][tag] = group.name;
                        }
                    }
                    
                    // Ok, we have a default sound so fallback to it if no specific one exists for this tag 
                    if(defaultSound != null)
                    {
                        // Fills only tags left unset, so tag-specific groups are never replaced.
                        foreach(string tag in World.MaterialTags.All)
                        {
                            if(!m_projectileSounds[p_weaponName].ContainsKey(tag))
                            {
                                m_projectileSounds[p_weaponName][tag] = defaultSound.name;
                            }
                        }
                    }
                }
                
                m_inittedCommon[p_weaponName] = true;
            }
        }

        /// <summary>
        /// Plays nothing when the weapon or tag is unknown, including when no projectile group was
        /// found at init.
        /// </summary>
        internal void PlayProjectileHitForTag(string p_weaponName, Vector3 p_position, string p_tagName)
        {
            if(m_projectileSounds.ContainsKey(p_weaponName) && m_projectileSounds[p_weaponName].ContainsKey(p_tagName))
            {
                MasterAudio.PlaySound3DAtVector3AndForget(m_projectileSounds[p_weaponName][p_tagName], p_position);
            }
        }
        
        /// <summary>
        /// The sound does not follow; it stays where the weapon was when playback started.
        /// </summary>
        internal void PlaySound(string p_sound, float p_speed)
        {
            PlaySound(p_sound, false, p_speed);
        }

        /// <summary>
        /// Rescales intro delays before playing: baseline divided by speed, written to both min and
        /// max so the delay is exact. Example: baseline 0.4 at speed 2 gives 0.2, and a speed of 0
        /// gives an infinite float delay. Scaled values stay on the variations until the next
        /// speed-scaled call.
        /// </summary>
        internal void PlaySound(string p_sound, bool p_follow, float p_speed)
        {
            // Update intro delays for all applicable sounds
            if(m_soundVariations.ContainsKey(p_sound))
            {
                List<SoundGroupVariation> variations = m_soundVariations[p_sound];
                for(int i = 0; i < variations.Count; ++i)
                {
                    SoundGroupVariation current = variations[i];
                    current.introSilenceMin = current.introSilenceMax = m_originalDelays[current] / p_speed;
                }
            }
            
            PlaySound(p_sound, p_follow);
        }
        
        /// <summary>
        /// Always plays from the local character's current weapon, so it relies on
        /// LocalCharacter.Instance and its current weapon being set.
        /// </summary>
        internal void PlaySound(string p_sound, bool p_follow = true)
        {
            PlaySoundAtPoint(p_sound, LocalCharacter.Instance.currentWeapon.transform, p_follow);
        }
        
        /// <summary>
        /// p_sound is an event key such as rifle_shoot_near, not a group name. Every group listed
        /// for it is played, and an unknown key plays nothing.
        /// </summary>
        internal void PlaySoundAtPoint(string p_sound, Transform p_origin, bool p_follow = true)
        {
            if(m_soundGroups.ContainsKey(p_sound))
            {
                List<string> soundGroups = m_soundGroups[p_sound];
                for(int i = 0; i < soundGroups.Count; ++i)
                {
                    if(p_origin == null)
                    {
                        // Play it as 2D since we don't have an origin point
                        MasterAudio.PlaySoundAndForget(soundGroups[i]);
                    }
                    else if(p_follow)
                    {
                        // Moves with p_origin for the sound's lifetime, while the else branch
                        // fixes the sound where p_origin stood when playback began.
                        MasterAudio.PlaySound3DFollowTransformAndForget(soundGroups[i], p_origin);
                    }
                    else
                    {
                        MasterAudio.PlaySound3DAtTransformAndForget(soundGroups[i], p_origin);
                    }
                }
            }
        }
    }
}
