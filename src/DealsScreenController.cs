/*
 * Controller for the deal of the week screen that only supplies its view path and a typed accessor
 * for its view; all behavior is inherited from BallisticScreenController.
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
/// Deals screen controller.
/// </summary>
public class DealsScreenController : BallisticScreenController
{
	protected override string Path {
		get {
			return "deal_of_the_week";
		}
	}

	protected DealsScreenView m_view {
		get { return base.m_view as DealsScreenView; }
	}
}
