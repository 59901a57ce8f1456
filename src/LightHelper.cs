/*
 * Tracks which sphere-trigger helpers are lighting each object and blends their colors. Each
 * LightHelper checks its collider at start, turns it into a trigger and registers with a single
 * controller that is created on first access. When an object leaves a trigger, the helper asks the
 * controller to drop that pairing. The controller keeps one LightSampler per object, holding each
 * helper's last distance and color, and discards the sampler once no helper remains. Every frame
 * the controller asks each sampler to set its color.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightHelper : MonoBehaviour
  {

  public Color TargetColor;

  public AnimationCurve AttenuationCurve;
  private SphereCollider m_sphereCollider;
	// Use this for initialization
	void Start ()
    {
    // Both checks disable the component before it registers, so a helper without a SphereCollider
    // never reaches the controller.
    if (collider == null)
      {
      Debug.LogWarning("[" + gameObject.name + "]: LightHelper attached to non-collider object. It will be disabled now.");
      enabled = false;
      return;
      }
    m_sphereCollider = collider as SphereCollider;

    if (m_sphereCollider == null)
      {
      Debug.LogWarning("[" + gameObject.name + "]: LightHelper will only work with SphereColliders. It will be disabled now.");
      enabled = false;
      return;
      }

    // A non-trigger collider is switched to a trigger so trigger callbacks fire; the change is
    // logged, not refused.
    if (!m_sphereCollider.isTrigger)
      {
      m_sphereCollider.isTrigger = true;
      Debug.Log("[" + gameObject.name + "]: LightHelper needs to be used with Triggers. Changed the attached collider so it act as a Trigger.");
      }

    LightHelperController.Controller.RegisterHelper(this);
    }

  void OnDestroy()
    {
    LightHelperController.Controller.UnregisterHelper(this);
    }

  void OnTriggerExit(Collider p_collider)
    {
    if (!IsValidObject(p_collider.gameObject))
      {
      return;
      }

    LightHelperController.Controller.RemoveObject(p_collider.gameObject, this);
    }


  /// <summary>
  /// Every object is accepted as it stands, so any collider leaving the trigger is removed.
  /// </summary>
  private bool IsValidObject(GameObject p_object)
    {

    return true;
    }
  }


public class LightHelperController : MonoBehaviour
  {
  private static LightHelperController m_controller;

  public static LightHelperController Controller
    {
    get
      {
      // The controller is created on a new GameObject the first time it is needed, so callers
      // never get null.
      if (m_controller == null)
        {
        GameObject newGO = new GameObject("LightController");
        m_controller = newGO.AddComponent<LightHelperController>();
        }
      return m_controller;
      }
    }

  /// <summary>
  /// Dictionary of objects to be affected by the lighting
  /// </summary>
  private Dictionary<GameObject, LightSampler> m_objects;

  public void RegisterHelper(LightHelper p_helper)
    {
    // Registered helpers become children of the controller's GameObject.
    p_helper.transform.parent = transform;
    
    }

  public void UnregisterHelper(LightHelper p_helper)
    {

    }

  public void UpdateObject(GameObject p_gameObject, float p_currentDistance, Color p_currentColor, LightHelper p_helper)
    {
    if (m_objects == null)
      {
      m_objects = new Dictionary<GameObject, LightSampler>();
      }

    // The first report for an object creates its sampler; later reports update the same entry.
    if (!m_objects.ContainsKey(p_gameObject))
      {
      m_objects.Add(p_gameObject, new LightSampler(p_gameObject));
      }

    m_objects[p_gameObject].Update(p_currentDistance, p_currentColor, p_helper);
    }

  public void RemoveObject(GameObject p_gameObject, LightHelper p_helper)
    {
    if (m_objects == null || !m_objects.ContainsKey(p_gameObject))
      {
      return;
      }

    m_objects[p_gameObject].RemoveHelper(p_helper);
    // Once the last helper leaves, the sampler is dropped so Update no longer visits it.
    if (!m_objects[p_gameObject].IsActive())
      {
      m_objects.Remove(p_gameObject);
      }
    }

  private void Update()
    {
    if (m_objects == null || m_objects.Count <= 0)
      {
      return;
      }

    foreach (var kvp in m_objects)
      {
      kvp.Value.SetColor();
      }
    }

  }

public class LightSampler
  {
  private class AttachedHelper
    {
    public float CurrentDistance;
    public Color CurrentColor;
    }
  private Dictionary<LightHelper, AttachedHelper> m_helpers;
  private Renderer[] p_targetRenderers;

  public LightSampler(GameObject p_object)
    {

    }

  public void Update(float p_distance, Color p_color, LightHelper p_helper)
    {
    if (m_helpers == null)
      {
      m_helpers = new Dictionary<LightHelper, AttachedHelper>();
      }

    if (!m_helpers.ContainsKey(p_helper))
      {
      m_helpers.Add(p_helper, new AttachedHelper());
      }

    m_helpers[p_helper].CurrentColor = p_color;
    m_helpers[p_helper].CurrentDistance = p_distance;
    }

  public Color GetComputedColor()
    {
    if (m_helpers == null || m_helpers.Count <= 0)
      {
      return Color.black;
      }

    float distance = 0f;
    foreach (var kvp in m_helpers)
      {
      distance += kvp.Value.CurrentDistance;
      }

    if (distance <= 0f)
      {
      return Color.black;
      }

    // A single helper returns its color unweighted.
    if (m_helpers.Count == 1)
      {
      foreach (var kvp in m_helpers)
        {
        return kvp.Value.CurrentColor;
        }
      }

    Color test = Color.black;
    foreach (var kvp in m_helpers)
      {
      // Each color is weighted by one minus its share of the summed distance, so nearer helpers
      // count more: distances 1 and 3 give weights 0.75 and 0.25.
      test += (1f - (kvp.Value.CurrentDistance / distance)) * kvp.Value.CurrentColor;
      }
    return test;
    }
  public void SetColor()
    {

    }

  public void RemoveHelper(LightHelper p_helper)
    {
    if (m_helpers == null || !m_helpers.ContainsKey(p_helper))
      {
      return;
      }

    m_helpers.Remove(p_helper);
    }

  public bool IsActive()
    {
    return (m_helpers != null && m_helpers.Count > 0);
    }
  }
