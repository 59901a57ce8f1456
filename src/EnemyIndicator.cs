/*
 * Tracks whether the enemy reveal overlay is on, changing the flag only when it actually toggles.
 */
using UnityEngine;

public class EnemyIndicator : MonoBehaviour
{
    private bool m_showingOverlay = false;

    public void RevealEnemy(bool shouldReveal)
    {
        if (shouldReveal && !m_showingOverlay)
        {
            m_showingOverlay = true;
        }

        if (!shouldReveal && m_showingOverlay)
        {
            m_showingOverlay = false;
        }
    }
}
