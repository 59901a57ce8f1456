/*
 * Turns one progression factor into concrete weapon stats. ApplyToWeapon takes a weapon's four
 * data assets and can copy them first. It writes each attribute whose name matches a public field,
 * then sets the animation, aim and shoot values that have no matching field. Every value comes
 * from GetAttributeValue, which runs the factor through the shared curve table in
 * WeaponAttributeCurves and blends between the entry's bounds. The name table is built on enable,
 * so a change to Attributes at runtime needs the force or retry flag to take effect.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Branevia.Ballistic.Gameplay.Weapon.Data
{
    public class WeaponBaseAttributesCollection : ScriptableObject
    {
        /// <summary>
        /// One named attribute range. The name must match a public field on the data assets,
        /// optionally with its m_ prefix removed, or one of the names the Apply methods read. The
        /// single-value constructor sets MinValue equal to MaxValue, so the result is the same for
        /// every factor.
        /// </summary>
        [System.Serializable]
        public class BaseAttributeEntry
        {
            public string AttributeName;
            public float MinValue;
            public float MaxValue;

            public BaseAttributeEntry() { }
            public BaseAttributeEntry(string p_name, float p_value) { this.AttributeName = p_name; this.MinValue = p_value; this.MaxValue = p_value; }
            public BaseAttributeEntry(string p_name, float p_min, float p_max) { this.AttributeName = p_name; this.MinValue = p_min; this.MaxValue = p_max; }
        }
        
        /// <summary>
        /// Lookup key made of a model and a factor. The model is the weapon's object name up to its
        /// last underscore, so "rifle_root" becomes "rifle"; a name with no underscore makes Remove
        /// throw. Levels are compared with Mathf.Approximately.
        /// </summary>
        class WeaponAndLevel : System.IEquatable<WeaponAndLevel>
        {
            public string WeaponModel;
            public float Level;

            public WeaponAndLevel(WeaponController p_weapon, float p_level) { this.WeaponModel = p_weapon.name.Remove(p_weapon.name.LastIndexOf("_")); this.Level = p_level; }

            public override int GetHashCode()
            {
                return this.WeaponModel.GetHashCode() ^ this.Level.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as WeaponAndLevel);
            }

            public bool Equals(WeaponAndLevel obj)
            {
                return obj != null && obj.WeaponModel == this.WeaponModel && Mathf.Approximately(obj.Level, this.Level);
            }
        }

        public struct WeaponDatas
        {
            public NewWeaponData WeaponData;
            public AnimationData AnimationData;
            public AimData AimData;
            public ShootData ShootData;
        }

        /// <summary>
        /// The lower bound is the best value and the upper bound the worst: GetAttributeValue
        /// yields MaxValue at a curve output of 0 and MinValue at 1.
        /// </summary>
        [Header("Min = GOOD, Max = BAD")]
        public List<BaseAttributeEntry> Attributes;

        private Dictionary<string, BaseAttributeEntry> m_attributeDictionary;
        private Dictionary<WeaponAndLevel, WeaponDatas> m_cachedDatas;
        

        /// <summary>
        /// Attributes can be null on a freshly created asset, and the lookup table has to exist
        /// before any GetAttributeValue call.
        /// </summary>
        private void OnEnable()
        {
            if (Attributes == null)
                Attributes = new List<BaseAttributeEntry>();

            m_cachedDatas = new Dictionary<WeaponAndLevel, WeaponDatas>();

            this.RefreshDictionary();
        }

        private void RefreshDictionary()
        {
            // Rebuilt from scratch so removed entries disappear; when two entries share a name,
            // the later one in the list wins.
            m_attributeDictionary = new Dictionary<string, BaseAttributeEntry>();
            foreach(BaseAttributeEntry entry in this.Attributes)
            {
                m_attributeDictionary[entry.AttributeName] = entry;
            }
        }

        /// <summary>
        /// Unless p_setDatasInWeapon is false, installs the result on the weapon and on its
        /// AimController and ShootController. Both components must be present, since each lookup
        /// result is accessed without a null check.
        /// </summary>
        public WeaponDatas ApplyToWeapon(WeaponController p_weapon, float p_factor, bool p_cloneDatas = true, bool p_forceUpdate = false, bool p_ignoreUnused = false, bool p_setDatasInWeapon = true)
        {
            if (p_forceUpdate)
                this.RefreshDictionary();

            WeaponDatas l_returnData = new WeaponDatas();
            WeaponAndLevel l_key = new WeaponAndLevel(p_weapon, p_factor);
            if(m_cachedDatas.ContainsKey(l_key))
            {
                l_returnData = m_cachedDatas[l_key];
            }
            else
            {
                //Cloning
                if(p_cloneDatas)
                {
                    // Instantiate copies each asset so the changes stay off the shared assets.
                    // With p_cloneDatas false, the writes go straight into the objects the weapon
                    // already references, and every other user of those assets sees them.
                    l_returnData.WeaponData = Instantiate(p_weapon.generalWeaponData) as NewWeaponData;
                    l_returnData.AnimationData = Instantiate(p_weapon.animationData) as AnimationData;
                    l_returnData.AimData = Instantiate(p_weapon.GetComponent<AimController>().aimData) as AimData;
                    l_returnData.ShootData = Instantiate(p_weapon.GetComponent<ShootController>().shootData) as ShootData;
                }
                else
                {
                    l_returnData.WeaponData = p_weapon.generalWeaponData;
                    l_returnData.AnimationData = p_weapon.animationData;
                    l_returnData.AimData = p_weapon.GetComponent<AimController>().aimData;
                    l_returnData.ShootData = p_weapon.GetComponent<ShootController>().shootData;
                }


                //Applying
                this.ApplyToFields(l_returnData.WeaponData, p_factor);
                this.ApplyToFields(l_returnData.AnimationData, p_factor);
                this.ApplyToFields(l_returnData.AimData, p_factor);
                this.ApplyToFields(l_returnData.ShootData, p_factor);

                // These run after the reflection pass, so their writes win over it, and the
                // fire-rate split uses the shoot and bolt durations the pass left behind.
                this.ApplyAnimationData(l_returnData.AnimationData, p_factor);
                this.ApplyAimData(l_returnData.AimData, p_factor);
                this.ApplyShootData(l_returnData.ShootData, p_factor);
            }

            //Set in controller
            if(p_setDatasInWeapon)
            {
                p_weapon.generalWeaponData = l_returnData.WeaponData;
                p_weapon.animationData = l_returnData.AnimationData;
                p_weapon.GetComponent<AimController>().aimData = l_returnData.AimData;
                p_weapon.GetComponent<ShootController>().shootData = l_returnData.ShootData;
            }

            return l_returnData;
        }

        private void ApplyAnimationData(AnimationData p_animData, float p_factor)
        {
            //Ratio
            float l_realShootDuration = p_animData.ShootDuration + p_animData.BoltActionDuration;
            // Share of a full shot cycle spent on the bolt action: ShootDuration 0.3 and
            // BoltActionDuration 0.7 give 0.7. A zero total gives 0/0 = NaN, which is reset to 0,
            // so fireRate then goes entirely to ShootDuration.
            float l_boltActionRatio = p_animData.BoltActionDuration / l_realShootDuration;
            if (l_realShootDuration == 0 || float.IsNaN(l_boltActionRatio) || float.IsInfinity(l_boltActionRatio))
            {
                l_boltActionRatio = 0;
            }

            //Getting real attributes
            float l_result = 0;
            // An attribute missing from the table leaves the asset's value as it was; l_result is
            // reused and only meaningful right after a true return.
            if(GetAttributeValue("reloadSpeed", p_factor, ref l_result))
                p_animData.ReloadDuration = l_result;

            if (GetAttributeValue("drawSpeed", p_factor, ref l_result))
                p_animData.draw.Duration = l_result;

            if (GetAttributeValue("quickdrawSpeed", p_factor, ref l_result))
                p_animData.quickDraw.Duration = l_result;

            if (GetAttributeValue("aimInSpeed", p_factor, ref l_result))
                p_animData.ironSightIn.Duration = l_result;

            if (GetAttributeValue("aimOutSpeed", p_factor, ref l_result))
                p_animData.ironSightOut.Duration = l_result;

            if (GetAttributeValue("fireRate", p_factor, ref l_result))
            {
                // fireRate is the whole cycle time and keeps the old split: with a ratio of 0.7
                // and a result of 0.5, ShootDuration becomes 0.15 and BoltActionDuration 0.35.
                p_animData.ShootDuration = (1.0f - l_boltActionRatio) * l_result;
                p_animData.BoltActionDuration = l_boltActionRatio * l_result;
            }

        }

        private void ApplyAimData(AimData p_aimData, float p_factor)
        {
            float l_result = 0;
            if(GetAttributeValue("accLossOnHit", p_factor, ref l_result))
                p_aimData.OnHitAccuracyLoss = l_result;

            if (GetAttributeValue("hitCameraShake", p_factor, ref l_result))
                p_aimData.OnHitCameraShake = l_result;

            if (GetAttributeValue("sprintAccLoss", p_factor, ref l_result))
                p_aimData.SprintAccuracyLoss = l_result;

            if (GetAttributeValue("sprintAccRecovSpeed", p_factor, ref l_result))
                p_aimData.SprintAccuracyRecoverSpeed = l_result;

            float Padding_Up = 0.2f;
            float Padding_Down = 0.8f;
            float Range_Min = 0.01f;
            float Range_Max = 0.05f;

            // Crosshair shake follows recoil, not an attribute: recoil 0.5 maps to 0.5, giving
            // 0.01 + 0.04 * 0.5 = 0.03. Both calls clamp, so recoil at or below 0.2 gives 0.01 and
            // at or above 0.8 gives 0.05.
            float l_inverseFactor = Mathf.InverseLerp(Padding_Up, Padding_Down , p_aimData.recoil);
            p_aimData.CrosshairShakeAmount = Mathf.Lerp(Range_Min, Range_Max, l_inverseFactor);
        }

        private void ApplyShootData(ShootData p_shootData, float p_factor)
        { 
            float l_result = 0;
            if (GetAttributeValue("minRange", p_factor, ref l_result))
                p_shootData.damageCurve.MinX = l_result;

            if (GetAttributeValue("maxRange", p_factor, ref l_result))
                p_shootData.damageCurve.MaxX = l_result;

            if (GetAttributeValue("minRangeDamage", p_factor, ref l_result))
                p_shootData.damageCurve.MinY = l_result;

            if (GetAttributeValue("maxRangeDamage", p_factor, ref l_result))
                p_shootData.damageCurve.MaxY = l_result;

            if (GetAttributeValue("minHSMultRange", p_factor, ref l_result))
                p_shootData.headshotMultiplierCurve.MinX = l_result;

            if (GetAttributeValue("maxHSMultRange", p_factor, ref l_result))
                p_shootData.headshotMultiplierCurve.MaxX = l_result;

            if (GetAttributeValue("minHSMultRDmg", p_factor, ref l_result))
                p_shootData.headshotMultiplierCurve.MinY = l_result;

            if (GetAttributeValue("maxHSMultRDmg", p_factor, ref l_result))
                p_shootData.headshotMultiplierCurve.MaxY = l_result;
        }

        /// <summary>
        /// Returns false and leaves p_attribute unchanged when the name isn't in the table. With
        /// MinValue 1.5, MaxValue 3 and a curve output of 0.4 the result is 3 + (1.5 - 3) * 0.4 =
        /// 2.4. Mathf.Lerp clamps, so outputs outside 0..1 stick to the bounds. With
        /// p_tryRefreshDictionary set, a miss first rebuilds the table.
        /// </summary>
        public bool GetAttributeValue(string p_name, float p_factor, ref float p_attribute, bool p_tryRefreshDictionary = false)
        {
            if (p_tryRefreshDictionary && !m_attributeDictionary.ContainsKey(p_name))
                RefreshDictionary();

            //Quick reject
            if (!m_attributeDictionary.ContainsKey(p_name))
            {
                return false;
            }

            BaseAttributeEntry l_entry = m_attributeDictionary[p_name];
            float l_evalResult = WeaponAttributeCurves.Evaluate(l_entry.AttributeName, p_factor);
            p_attribute = Mathf.Lerp(l_entry.MaxValue, l_entry.MinValue, l_evalResult);
            return true;
        }

        /// <summary>
        /// Floats get the value as is and ints get it truncated toward zero, so 7.8 becomes 7.
        /// Fields of any other type are left alone, and a null target throws at GetType.
        /// </summary>
        public void ApplyToFields(object p_target, float p_factor)
        {
            //Getting all fields of the target object
            System.Type type = p_target.GetType();
            FieldInfo[] fields = type.GetFields();
            foreach (FieldInfo field in fields)
            {
                string l_name = field.Name;

                // Mouse aiming sensitivity is skipped in any letter case, even when an attribute
                // of that name exists.
                if (l_name.ToLower() == "mousesensitivityaiming")
                    continue;

                if (l_name.StartsWith("m_"))
                    l_name = l_name.Substring(2);

                if(this.m_attributeDictionary.ContainsKey(l_name))
                {
                    float l_value = 0;
                    if (GetAttributeValue(l_name, p_factor, ref l_value))
                    {
                        if (field.FieldType == typeof(float))
                            field.SetValue(p_target, l_value);
                        else if (field.FieldType == typeof(int))
                            field.SetValue(p_target, (int)l_value);
                    }
                }
            }
        }
    }
}
