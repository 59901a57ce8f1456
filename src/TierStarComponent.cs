/*
 * Lights the first N stars, where N is the quality's integer value; a value of 2 turns on indices
 * 0 and 1 and turns the rest off.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game;

public class TierStarComponent : MonoBehaviour 
{
  [SerializeField]
  private GameObject[] m_activeStars;

  public void SetQuality(ItemQuality p_quality) 
  {
    for (int i = 0; i < m_activeStars.Length; i++)
    {
      m_activeStars[i].SetActive((int)p_quality > i);
    }
  }
}
