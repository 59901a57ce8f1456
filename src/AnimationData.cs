/*
 * Holds a weapon's animation clips and the durations they should take, with shoot, bolt-action and
 * reload each split into weighted stages. Setting ShootDuration, BoltActionDuration or
 * ReloadDuration spreads that total over the list's stages by each stage's InCycleWeight.
 * ImportDataFromXml reads durations from the "AnimationData" section, then reads the fire rate
 * from "ShootData" and divides it between shooting and bolt action in the ratio the two durations
 * had before the import. UpdateBoltActionProportionFromAnimation derives that ratio from clip
 * lengths instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class AnimationData : XmlBasedData
{
    [HideInInspector]
    public AnimationInfo idle;

    [HideInInspector]
    public AnimationInfo run;

    [HideInInspector]
    public AnimationInfo sprint;

    [HideInInspector]
    public AnimationInfo draw;

    [HideInInspector]
    public AnimationInfo quickDraw;

    [HideInInspector]
    public AnimationInfo secondFunctionDraw;

    [HideInInspector]
    public AnimationInfo jump;

    [HideInInspector]
    public AnimationInfo death;

    /// <summary>
    /// shoot, boltAction and reload are stage lists whose entries get their Duration from the
    /// matching duration setter below.
    /// </summary>
    [HideInInspector]
    public List<AnimationInfo> shoot;

    [HideInInspector]
    public List<AnimationInfo> shootCombos;

    [HideInInspector]
    public AnimationInfo doubleToss;

    [HideInInspector]
    public List<AnimationInfo> boltAction;

    [HideInInspector]
    public List<AnimationInfo> reload;

    [HideInInspector]
    public AnimationInfo ironSightIn;

    [HideInInspector]
    public AnimationInfo ironSightIdle;

    [HideInInspector]
    public AnimationInfo ironSightShoot;

    [HideInInspector]
    public AnimationInfo ironSightWalk;

    [HideInInspector]
    public AnimationInfo ironSightOut;

    [HideInInspector]
    public AnimationInfo lastStandingIdle;

    public ThirdPersonAnimationsList ThirdPersonAnimations;

    public List<ThirdPersonAnimationsListByClass> ThirdPersonAnimationsByClass;

    /// <summary>
    /// Hidden serialized totals that should be changed through the properties, since only the
    /// setters push the total into the stages.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    float m_shootDuration;

    [SerializeField]
    [HideInInspector]
    float m_boltActionDuration;

    [SerializeField]
    [HideInInspector]
    float m_reloadDuration;

    public float ShootDuration
    {
        get
        {
            return m_shootDuration;
        }
        // For example, a total of 1.2 over two stages weighted 0.25 and 0.75 gives stage durations
        // of 0.3 and 0.9, and a null list only stores the total.
        set
        {
            m_shootDuration = value;

            if (shoot != null)
            {
                for (int i = 0; i < shoot.Count; i++)
                {
                    shoot[i].Duration = m_shootDuration * shoot[i].InCycleWeight;
                }
            }
        }
    }

    public float BoltActionDuration
    {
        get
        {
            return m_boltActionDuration;
        }
        set
        {
            m_boltActionDuration = value;

            if (boltAction != null)
            {
                for (int i = 0; i < boltAction.Count; i++)
                {
                    boltAction[i].Duration = m_boltActionDuration * boltAction[i].InCycleWeight;
                }
            }
        }
    }

    public float ReloadDuration
    {
        get
        {
            return m_reloadDuration;
        }
        set
        {
            m_reloadDuration = value;

            if (reload != null)
            {
                for (int i = 0; i < reload.Count; i++)
                {
                    reload[i].Duration = m_reloadDuration * reload[i].InCycleWeight;
                }
            }
        }
    }

    /// <summary>
    /// Pairs a hero class with its own third-person animation set, and is Serializable so Unity can
    /// show and save the list entries.
    /// </summary>
    [System.Serializable]
    public class ThirdPersonAnimationsListByClass
    {
        public com.branevia.ballistic.model.item.game.hero.HeroClass Class;
        public ThirdPersonAnimationsList Animations;
    }

    /// <summary>
    /// Sums the clip lengths of the shoot and bolt-action stages and returns bolt action's share of
    /// the combined time: shoot clips totalling 0.2 and bolt clips totalling 0.6 give 0.75. With
    /// p_apply set, the current total of ShootDuration and BoltActionDuration is re-split by that
    /// share, so a total of 1.0 becomes 0.25 and 0.75.
    /// </summary>
    public float UpdateBoltActionProportionFromAnimation(bool p_apply = false)
    {
        float shootAnimationTime = 0;
        float boltActionAnimationTime = 0;

        foreach (AnimationInfo shootStage in shoot)
        {
            shootAnimationTime += shootStage.clip.length;
        }

        foreach (AnimationInfo shootStage in boltAction)
        {
            boltActionAnimationTime += shootStage.clip.length;
        }

        float boltActionTimeProportion = boltActionAnimationTime / (shootAnimationTime + boltActionAnimationTime);

        if (p_apply)
        {
            float totalTime = ShootDuration + BoltActionDuration;
            ShootDuration = (1.0f - boltActionTimeProportion) * totalTime;
            BoltActionDuration = boltActionTimeProportion * totalTime;
        }

        return boltActionTimeProportion;
    }

    public override bool ImportDataFromXml()
    {
        Hashtable properties = GenerateHashtableFromXml("AnimationData");

        if (properties == null || properties.Count <= 0)
            return false;

        // Takes the split before the fire rate is read so the new total keeps the old ratio; if
        // both durations are 0 the whole fire rate goes to the shoot duration.
        float preShootTotalTime = ShootDuration + BoltActionDuration;
        float preShootBoltActionTimeProportion = preShootTotalTime > 0f ? BoltActionDuration / preShootTotalTime : 0f;

        float tempFloat;

        // Values under the Speed keys are stored directly as durations without inversion, and an
        // absent or unparsable key leaves the existing duration.
        if (float.TryParse(properties["reloadSpeed"] == null ? string.Empty : properties["reloadSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            ReloadDuration = tempFloat;
        }

        if (float.TryParse(properties["drawSpeed"] == null ? string.Empty : properties["drawSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            draw.Duration = tempFloat;
        }

        if (float.TryParse(properties["quickDrawSpeed"] == null ? string.Empty : properties["quickDrawSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            quickDraw.Duration = tempFloat;
        }

        if (float.TryParse(properties["aimInSpeed"] == null ? string.Empty : properties["aimInSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            ironSightIn.Duration = tempFloat;
        }

        if (float.TryParse(properties["aimOutSpeed"] == null ? string.Empty : properties["aimOutSpeed"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            ironSightOut.Duration = tempFloat;
        }

        // Reuses properties for the second section, so returning false here still leaves the
        // durations above applied.
        properties = GenerateHashtableFromXml("ShootData");

        if (properties == null || properties.Count <= 0)
            return false;

        // For example, with ShootDuration 0.25 and BoltActionDuration 0.75 before import, a fire
        // rate of 2 becomes 0.5 and 1.5.
        if (float.TryParse(properties["firerate"] == null ? string.Empty : properties["firerate"].ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out tempFloat))
        {
            ShootDuration = (1.0f - preShootBoltActionTimeProportion) * tempFloat;
            BoltActionDuration = preShootBoltActionTimeProportion * tempFloat;
        }

        return true;
    }
}
