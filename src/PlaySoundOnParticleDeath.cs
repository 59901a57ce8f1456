/*
 * Plays the target sound with randomized volume and pitch whenever the particle count drops, in
 * edit mode as well as play mode.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[ExecuteInEditMode]
public class PlaySoundOnParticleDeath : MonoBehaviour
  {
  public AudioSource Target;

  public float MinVolume = 0.7f;
  public float MaxVolume = 0.9f;
  public float MinPitch = 0.9f;
  public float MaxPitch = 1.05f;

  private ParticleSystem m_particleSystem;
  private int m_lastParticleCount;
  // Use this for initialization
  void Awake()
    {
    m_particleSystem = GetComponent<ParticleSystem>();
    }

  void LateUpdate()
    {
    // Any drop since the last frame triggers one restart, however many particles died; the first
    // frame compares against zero.
    if (m_particleSystem.particleCount < m_lastParticleCount)
      {
      Target.Stop();
      Target.volume = Random.Range(MinVolume, MaxVolume);
      Target.pitch = Random.Range(MinPitch, MaxPitch);
      Target.Play();
      }
    m_lastParticleCount = m_particleSystem.particleCount;
    }
  }
