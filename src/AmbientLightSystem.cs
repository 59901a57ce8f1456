using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class apply ambient light affecting the objects in the provided layers
/// </summary>
public class AmbientLightSystem : SingletonBehaviour<AmbientLightSystem>
  {
  /// <summary>
  /// The property we are going to modify.
  /// </summary>
  public string PropertyToAffect = "_Ambient";

  /// <summary>
  /// The list of renderers that should be affected.
  /// </summary>
  private List<Renderer> m_RenderersToAffect;


  /// <summary>
  /// The lightsphere to calculate the lighting.
  /// </summary>
  private LightSphere[] m_Spheres;

  public LayerMask AffectedLayers;

  /// <summary>
  /// Renderers processed per frame in round-robin; for example, 10 renderers at 2 per frame are all
  /// refreshed every 5 frames.
  /// </summary>
  public int MaxIterationsPerFrame = 2;
  private int m_current;


  private Renderer m_currentRenderer;
  private Color m_tempColor;
  private int m_size;
  private int m_validSize;

  /// <summary>
  /// Initialize all data needed for the ambient light system.
  /// </summary>
  public void Initialize()
    {
    m_tempColor = new Color();
    // Get spheres in the current scene
    m_Spheres = FindObjectsOfType(typeof(LightSphere)) as LightSphere[];
    }

  void Update()
    {
    // Runs only after SetAffectedRenderers kept at least one renderer, and Initialize must have
    // filled m_Spheres first.
    if (m_size <= 0)
      {
      enabled = false;
      return;
      }

    for (int i = 0; i < MaxIterationsPerFrame; i++)
      {
      m_currentRenderer = m_RenderersToAffect[m_current];
      if (m_currentRenderer != null && m_currentRenderer.gameObject.activeInHierarchy)
        {
        m_validSize++;

        m_tempColor.r = 0;
        m_tempColor.g = 0;
        m_tempColor.b = 0;

        Vector3 myPos = m_currentRenderer.transform.position;
        Vector3 sphereCenter;
        LightSphere currentSphere;
        bool canProceed = false;

        for (int j = 0; j < m_Spheres.Length; j++)
          {
          currentSphere = m_Spheres[j];
          if (currentSphere != null)
            {
            sphereCenter = m_Spheres[j].transform.position;

            float sqrDistance = Vector3.SqrMagnitude(myPos - sphereCenter);

            // Squared distances are compared to avoid a square root. The colors of all spheres
            // containing the renderer are summed, so overlaps can go above 1.
            if (sqrDistance <= currentSphere.SqrRadius)
              {
              canProceed = true;
              m_tempColor += currentSphere.GetColor(sqrDistance);
              }
            }

          }

        // A renderer inside no sphere keeps the color it had.
        if (canProceed)
          {
          m_currentRenderer.material.SetColor(PropertyToAffect, m_tempColor);
          }
        }

      m_current++;
      if (m_current >= m_size)
        {
        // A full pass with no live, active renderer turns the system off until
        // SetAffectedRenderers enables it again.
        if (m_validSize <= 0)
          {
          enabled = false;
          return;
          }

        m_validSize = 0;
        m_current = 0;
        }
      }
    }



  /// <summary>
  /// Sets the renderers to be affected by this system, keeping only those in the affected layers.
  /// </summary>
  /// <param name="p_renderer">The renderers.</param>
  public void SetAffectedRenderers(Renderer[] p_renderer)
    {
    if (m_RenderersToAffect == null)
      {
      m_RenderersToAffect = new List<Renderer>();
      }
    else
      {
      m_RenderersToAffect.Clear();
      }
    m_current = 0;
    Renderer currentRenderer;
    for (int i = 0; i < p_renderer.Length; i++)
      {
      currentRenderer = p_renderer[i];
      if (currentRenderer == null)
        {
        continue;
        }

      // Tests the renderer's layer bit against the mask; for example, layer 8 is bit 1 << 8 = 256.
      if ((1 << currentRenderer.gameObject.layer & AffectedLayers) != 0)
        {
        m_RenderersToAffect.Add(currentRenderer);
        }
      }

    m_size = m_RenderersToAffect.Count;
    enabled = (m_size > 0);
    }

  }
