using UnityEngine;


/// <summary>
/// This simple class will work as light probes
/// </summary>
public class LightSphere : MonoBehaviour
  {
  public AnimationCurve InfluenceCurve;
  public Color InfluenceColor;
  public float SqrRadius { get; private set; }
  public float Radius { get; private set; }

  private float m_inverseSqrRadius;

  void Start()
    {
    InfluenceColor.a = 1f;

    // Get the radius of the sphere
    Radius = ((SphereCollider)collider).radius;
    SqrRadius = Radius * Radius;
    m_inverseSqrRadius = 1f / SqrRadius;
    }

  public Color GetColor(float p_sqrDistance)
    {
    // The curve is sampled from 0 at the centre to 1 at the edge by squared distance; half the
    // radius samples at 0.25.
    return InfluenceColor * InfluenceCurve.Evaluate(p_sqrDistance * m_inverseSqrRadius);
    }
  }
