using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Example:
/// StatCellComponent cell = null;
/// for (int i = 0; i < m_stats.getCellCount(); i++)
/// {
///   cell = m_stats.getCell(i);
/// 	 cell.SetInfo(...);
/// }
/// </summary>
public class StatTableComponent : MonoBehaviour 
{
  /// <summary>
  /// The table always has this many cells; the reference cell is the first one, and the rest are
  /// clones.
  /// </summary>
  private const int m_cellCount = 4;
	private UIGrid m_grid;
  private List<StatCellComponent> m_cells;

  [SerializeField] private StatCellComponent m_refCell = null;

  private bool m_initted = false;

  /// <summary>
  /// Instantiates all necessary StatCellComponents (only does it once)
  /// </summary>
  private void Init()
  {
    // Cells are created lazily on the first getCell call, and only once.
    if (m_initted)
    {
      return;
    }
    m_initted = true;

    m_grid = gameObject.GetComponent<UIGrid>();
    m_cells = new List<StatCellComponent>();
    m_cells.Add(m_refCell);

    for (int i = 1; i < m_cellCount; i++)
    {
      StatCellComponent cell = Object.Instantiate(m_refCell) as StatCellComponent;
      cell.transform.parent = gameObject.transform;
      cell.transform.localRotation = Quaternion.identity;
      cell.transform.localScale = new Vector3(1, 1, 1);
      // Alternate cells get a background to form striped rows; the reference cell keeps whatever
      // its prefab state is.
      cell.ActivateBG(i % 2 == 1);
      // Asks the grid to lay out the new children on its next update.
      m_grid.repositionNow = true;
      m_cells.Add(cell);
    }
  }

  /// <summary>
  /// Returns the number of cells in this table.
  /// </summary>
  public int getCellCount()
  {
    return m_cellCount;
  }

  /// <summary>
  /// Pass the index passed from a foreach/for loop as value for index to get a StatCellComponent child.
  /// </summary>
  /// <param name="index"></param>
  public StatCellComponent getCell(int index)
  {
    Init();

    // Out-of-range indexes log a warning and return null, so callers must check the result.
    if (index >= 0 && index < m_cellCount)
    {
      return m_cells[index];
    }

    Debug.LogWarning("StatTableComponent::getCell index is invalid: " + index);
    return null;
  }
}
