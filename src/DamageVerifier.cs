/*
 * Measures damage over a fixed sampling window for hit-accuracy testing. At Start every HitBox
 * under this object is swapped for a TestingHitBox that carries the same body part and a link back
 * to this verifier. The first DamageNotification starts a countdown of SamplingSeconds. When it
 * runs out the totals are logged once, alongside running averages over all samples since the last
 * history reset. KeypadEnter starts a fresh sample and KeypadPlus clears the averages.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * This script is used for testing the accuracy of hits.
 * */
public class DamageVerifier : MonoBehaviour
{
    public float SamplingSeconds = 10f;

    private int arthur_counter = 0;

    private HitBox[] m_hitBoxes;

    private List<TestingHitBox> m_testingHitBoxList;

    //Total amount of damage calculated
    private float m_totalDamage = 0f;

    private void Start()
    {
        m_hitBoxes = this.GetComponentsInChildren<HitBox>();
        m_testingHitBoxList = new List<TestingHitBox>();

        foreach (HitBox old in m_hitBoxes)
        {
            TestingHitBox newHitBox = old.gameObject.AddComponent<TestingHitBox>();
            newHitBox.BodyPart = old.bodyElement;
            newHitBox.ParentDamageVerifier = this;
            m_testingHitBoxList.Add(newHitBox);

            // The original HitBox is removed once its body part has been copied to the testing
            // box.
            Destroy(old);
        }

        // Arms the timer with SamplingSeconds so the window is ready before the first hit arrives.
        Reset();
    }
    
    //Time counter for the start and stop
    private bool m_hasStartedShooting = false;
    private float m_shootingTimer = 0f;
    private bool m_hasShownDPS = false;

    private float m_dmgHistory = 0f;
    private float m_dpsHistory = 0f;
    private float m_avgDmgPerBulletHistory = 0f;
    private float m_hitsHistory = 0f;
    private float m_historyCounter = 0f;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            Reset();
        }else
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            ResetHistory();
        }

        if(m_hasStartedShooting)
        {
            if(m_shootingTimer > 0)
            {
                m_shootingTimer -= Time.deltaTime;
            }else
            {
                if(!m_hasShownDPS)
                {
                    m_hasShownDPS = true;

                    // Example: 300 damage from 12 hits over a 10 second window logs a DPS of 30
                    // and 25 per bullet.
                    if(SamplingSeconds > 0)
                    {
                        m_dmgHistory += m_totalDamage;

                        float nDPS = m_totalDamage / SamplingSeconds;
                        m_dpsHistory += nDPS;

                        float avgDamage = m_totalDamage / arthur_counter;
                        m_avgDmgPerBulletHistory += avgDamage;

                        // Total divided by the average per hit gives back the hit count, e.g. 300
                        // / (300 / 12) = 12.
                        float hits = m_totalDamage / (m_totalDamage/(arthur_counter));
                        m_hitsHistory += hits;

                        m_historyCounter++;

                        Debug.LogError("RESULTS:");
                        // The bracketed figures are the mean of each value over all samples since
                        // the last ResetHistory.
                        Debug.LogError("Total damage: " + m_totalDamage.ToString("0.00") + " (" + (m_dmgHistory/m_historyCounter).ToString("0.00") + ")");
                        Debug.LogError("DPS: " + nDPS.ToString("0.00")+ " (" + (m_dpsHistory/m_historyCounter).ToString("0.00") + ")");
                        Debug.LogError("Avg. dmg/bullet: " + avgDamage.ToString("0.00")+ " (" + (m_avgDmgPerBulletHistory/m_historyCounter).ToString("0.00") + ")");
                        Debug.LogError("Hits: " + hits.ToString("0.00") + " (" + (m_hitsHistory/m_historyCounter).ToString("0.00") + ")");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears only the current sample; the history averages survive until ResetHistory.
    /// </summary>
    private void Reset()
    {
        m_totalDamage = 0;
        m_hasStartedShooting = false;
        m_shootingTimer = SamplingSeconds;
        m_hasShownDPS = false;

        arthur_counter = 0;

        Debug.Log("--- Resetting damage count ---");
    }

    private void ResetHistory()
    {
        m_dmgHistory = 0;
        m_dpsHistory = 0;
        m_avgDmgPerBulletHistory = 0;
        m_hitsHistory = 0;

        m_historyCounter = 0;

        Debug.Log("--- Resetting damage history ---");
    }

    /// <summary>
    /// The first reported hit starts the sampling window, and each call adds to both the damage
    /// total and the hit counter.
    /// </summary>
    public void DamageNotification(BodyElement p_bodyElement, float p_damage)
    {
        if(!m_hasStartedShooting)
        {
            m_hasStartedShooting = true;
        }

        

        m_totalDamage += p_damage;
        arthur_counter++;
        Debug.Log("-> Hit part: [" + p_bodyElement + "] | Damage: " + p_damage + " | TOTAL DAMAGE: " + m_totalDamage + " | Hits: " + (m_totalDamage / ((m_totalDamage/(arthur_counter)))));
    }
}
