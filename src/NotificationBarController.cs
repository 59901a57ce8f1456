/*
 * Screen controller with an empty view path; its view property casts the base view to
 * NotificationBarView and gives null for any other view type.
 */
using UnityEngine;

using com.branevia.platform;
using com.branevia.ballistic.model.settings;

public class NotificationBarController : BallisticScreenController
{
  #region Fields
  #endregion

  #region Properties
  /// <summary>
  /// Gets the path.
  /// </summary>
  /// <value>The path.</value>
  protected override string Path { get { return string.Empty; } }

  protected NotificationBarView m_view { get { return base.m_view as NotificationBarView; } }
  #endregion

  #region Public methods
  #endregion

  #region Protected methods
  #endregion

  #region Private methods
  #endregion
}
