/*
 * A scene singleton turns the serialized per-body-element damage multipliers into a lookup table
 * when it awakes, and HitData gathers what is known about one hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Ballistic.Gameplay.Damage {

    public class DamageData : MonoBehaviour {
        private static DamageData _instance;
        public List<BodyDamage> bodyDamageData;
        public Dictionary<BodyElement, float> damageTable;
        public float OverallDamageMultiplier = 1;

        /// <summary>
        /// Holds whichever DamageData ran Awake last; damageTable stays null until that Awake runs.
        /// </summary>
        public static DamageData Instance { get { return _instance; } set { _instance = value; } }

        void InitializeDictionary() {
            damageTable = new Dictionary<BodyElement, float>();
            foreach (var element in bodyDamageData) {
                // Dictionary.Add throws on a repeated key, so each bodyElement may appear only
                // once in bodyDamageData.
                damageTable.Add(element.bodyElement, element.damageMultiplier);
            }
        }

        void Awake() {
            Instance = this;
            InitializeDictionary();
        }
    }

    public class HitData {
        public ShootData WeaponShootData;
        public com.branevia.ballistic.model.item.game.weapon.WeaponTier WeaponTier;
        public float Distance;
        public HitDirection Direction;
        public BodyElement BodyPart;
        public IPropertyController ShooterSkills;
        public PlayerState ShooterState;
        public IPropertyController VictimSkills;
        public PlayerState VictimState;
    }
}
