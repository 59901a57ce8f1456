/*
 * Controller for the daily challenges screen that only supplies its view path under the
 * notification screens and a typed accessor for its view; all behavior comes from
 * BallisticScreenController.
 */
using UnityEngine;

// Ballistic Imports
using Branevia.Integration.Rumble;
using com.branevia.platform;
using com.branevia.platform.model;
using com.branevia.platform.model.response;

using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model;

using com.branevia.ballistic.notification.model;


/// <summary>
/// Daily challenges screen controller.
/// </summary>
public class DailyChallengesScreenController : BallisticScreenController
{
	protected override string Path {
		get {
			return "notifications/notifications/screens/daily_challenges";
		}
	}

	protected DailyChallengesScreenView m_view {
		// The as-cast yields null if the view at this path is of another type.
		get { return base.m_view as DailyChallengesScreenView; }
	}
}
