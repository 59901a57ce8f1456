/*
 * Plays a weapon's bolt-action stages one after another on the local character, with a single
 * stage index as its only state. BoltActionFinished compares that index with the stage count, or
 * moves it to the end or back to zero, and the coroutine advances it after each clip. Update
 * aborts the sequence while the character reloads.
 */
using UnityEngine;
using System.Collections;

public class BoltActionController : MonoBehaviour
{
    public WeaponController weaponController;
    int m_boltActionStage = 0;

    public bool BoltActionFinished
    {
        get
        {
            if (weaponController.animationData.boltAction == null)
                return true;

            return m_boltActionStage >= weaponController.animationData.boltAction.Count;
        }
        // With no stage list the setter does nothing and the getter reports the action as
        // finished.
        set
        {
            if (weaponController.animationData.boltAction == null)
                return;

            if (value)
            {
                m_boltActionStage = weaponController.animationData.boltAction.Count;
            }
            else
            {
                m_boltActionStage = 0;
            }
        }
    }

    void Start()
    {
        BoltActionFinished = true;
    }

    /// <summary>
    /// Resumes from the current stage, so the index must be reset with BoltActionFinished = false
    /// first; at the end, where Start leaves it, the loop exits at once.
    /// </summary>
    IEnumerator BoltActionRoutine()
    {
        while (m_boltActionStage < weaponController.animationData.boltAction.Count)
        {
            AnimationInfo currentAnimation = weaponController.animationData.boltAction[m_boltActionStage];

            float fireRateMultiplier = weaponController.localCharacter.Skills.GetFireRate();

            // For example, a 1.2 s clip at speed 1.5 lasts 0.8 s, and a fire rate multiplier of 2
            // plays it at speed 3 and waits 0.4 s.
            float animationLength = currentAnimation.clip.length / currentAnimation.speed;
            weaponController.localCharacter.SetAnimationRunTimeSpeed(currentAnimation, currentAnimation.speed * fireRateMultiplier);
            animationLength /= fireRateMultiplier;

            weaponController.localCharacter.PlayAnimation(currentAnimation);

            yield return new WaitForSeconds(animationLength);
            m_boltActionStage++;
        }
    }

    public void DoBoltAction()
    {
        StartCoroutine(BoltActionRoutine());
    }

    public void AbortBoltAction()
    {
        if (BoltActionFinished)
            return;

        weaponController.localCharacter.animatedComponent.Stop(weaponController.animationData.boltAction[m_boltActionStage].clip.name);
        StopAllCoroutines();
    }

    void Update()
    {
        if (weaponController.localCharacter.state.GetState(PlayerState.State.IsReloading))
        {
            AbortBoltAction();
        }
    }
}
