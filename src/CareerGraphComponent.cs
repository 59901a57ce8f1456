using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Generates career graph with GraphPlotter.
/// This component encapsulates the graph generation, positioning of 
/// texture within the content, and positioning of max value indicator label.
/// It prevents the max value indicator label from going out of bounds.
/// </summary>
public class CareerGraphComponent : MonoBehaviour
{
  public GraphPlotter GraphPlotter;

  /// <summary>
  /// GraphTexture must have height and width values as 2^N (2, 4, 8, 16, ..., 256, 512)
  /// </summary>
  public UITexture GraphTexture;

  /// <summary>
  /// GameObject that shows up when there are not enough data
  /// (entries list count less than MinPointsForGraph)
  /// </summary>
  public GameObject NotEnoughData;
  public int MinPointsForGraph;

  /// <summary>
  /// MaxPointPivot moves toward the dimensions of 
  /// local space of GraphBottomLeft and GraphTopRight
  /// The highest value point is indicated.
  /// </summary>
  public Transform MaxPointPivot;

  /// <summary>
  /// Reformats MaxPointLabelPivot's position when the label goes out of bounds
  /// </summary>
  public Transform MaxPointLabelPivot;

  /// <summary>
  /// MaxValue sets the max value label.
  /// </summary>
  public UILabel MaxValue;

  public Transform GraphBottomLeft;
  public Transform GraphTopRight;
  public Transform MaxPointLeft;
  public Transform MaxPointRight;

  /// <summary>
  /// Call this method to set the graph and indicator values.
  /// 
  /// Untyped values will cause the list to be sorted using string comparison,
  /// so string or char values aren't recommended and you must convert their
  /// values to their proper numeral types before adding to this list.
  /// </summary>
  /// <typeparam name="T">Any type of value as long as it's formatted properly.</typeparam>
  /// <param name="p_points">The points list</param>
  /// <param name="p_max">Set to -1 to automatically find the max value</param>
  /// <param name="p_min">Set to -1 to automatically find the min value</param>
	public void SetData<T>(List<T> p_points, float p_max = -1, float p_min = 0)
	{
    // With fewer points than MinPointsForGraph, the graph and max marker are hidden and
    // NotEnoughData is shown instead; an empty list always takes this branch when
    // MinPointsForGraph is at least 1.
    if (p_points.Count >= MinPointsForGraph)
    {
      GraphTexture.gameObject.SetActive(true);
      MaxPointPivot.gameObject.SetActive(true);
      NotEnoughData.SetActive(false);

      if (p_max < 0)
      {
        // Max is found by parsing the element's string form, so it only works for types whose
        // ToString yields a float; if parsing fails p_max becomes 0.
        float.TryParse(p_points.Max().ToString(), out p_max);
      }

      GraphTexture.mainTexture = GraphPlotter.Plot(p_points.ToFormattedString(","), p_min, p_max);
      // The label shows the largest point itself, not p_max, so a caller-supplied p_max does not
      // change the text.
      MaxValue.text = p_points.Max().ToString();

      Vector2 percent = GraphPlotter.GetHighestPointPercent();
      Vector3 pos = MaxPointPivot.localPosition;
      // The marker is placed by interpolating between the graph corners, e.g. percent.x 0.5 with
      // corners at x -100 and 100 gives x 0.
      pos.x = Mathf.Lerp(GraphBottomLeft.localPosition.x, GraphTopRight.localPosition.x, percent.x);
      pos.y = Mathf.Lerp(GraphBottomLeft.localPosition.y, GraphTopRight.localPosition.y, percent.y);
      MaxPointPivot.localPosition = pos;

      // The label must be moved after the pivot, since the overflow check reads positions that
      // follow the pivot.
      AdjustOverflow();
    }
    else
    {
      GraphTexture.gameObject.SetActive(false);
      MaxPointPivot.gameObject.SetActive(false);
      NotEnoughData.SetActive(true);
    }
	}

	#region private
	private void AdjustOverflow () 
	{
    // Coroutines cannot start on an inactive object, so when hidden the adjustment is left to
    // OnEnable.
    if (gameObject.activeInHierarchy)
    {
      StartCoroutine(OverflowAdjustmentRoutine());
    }
  }

  void OnEnable ()
  {
    AdjustOverflow();
  }

  IEnumerator OverflowAdjustmentRoutine()
  {
    // skip a frame to wait for grid repositioning of components to complete
    yield return null;

    Vector3 labelPos = MaxPointLabelPivot.localPosition;
    float leftOverflow = GraphBottomLeft.localPosition.x - MaxPointLeft.localPosition.x;
    float rightOverflow = MaxPointRight.localPosition.x - GraphTopRight.localPosition.x;

    // Only one side is corrected; the left overflow wins if both sides overflow.
    if (leftOverflow > 0)
    {
      labelPos.x += leftOverflow;
    }
    else if (rightOverflow > 0)
    {
      labelPos.x -= rightOverflow;
    }
    MaxPointLabelPivot.localPosition = labelPos;
  }
  #endregion
}
