/*
 * Shows one row per level bracket with its level range and the player's owned heroes, and hands
 * the picked bracket to the invite-friends modal. SetLevelBrackets loads m_settings, which
 * PopulateView needs, so it runs first on every enable; profile updates repopulate only while
 * visible and after a first population.
 */
using UnityEngine;
using com.branevia.ballistic.model.item.game.hero;
using com.branevia.ballistic.model.item.player;
using System.Collections.Generic;
using com.branevia.platform;
using System.Linq;
using Branevia.Ballistic.Party;
using com.branevia.ballistic.model.item;

public class LevelSelectionModalController : BallisticScreenController, IBracketList
{
	protected LevelSelectionModal m_view { get { return base.m_view as LevelSelectionModal; } }

	protected override string Path { get { return "_poupup_select_tier"; } }

	protected LevelBracketSettings m_settings;
	protected List<PlayerHero> m_playerHeroes;

	protected void SetLevelBrackets()
	{
		m_settings = SettingsContainer.Instance.GetSettingsOfType<LevelBracketSettings>()[0];

		for(int i = 0; i < m_settings.GetBracketCount(); i++)
			m_view.SetMinMaxLevel(i, m_settings.GetLowerLimitForBracket(i), m_settings.GetUpperLimitForBracket(i));
	}

	protected override void Start()
	{
		base.Start();
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate += this.HandleProfileUpdate;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		PlatformManager.Instance.onPlayerProfileAndInventoryUpdate -= this.HandleProfileUpdate;
	}

	/// <summary>
	/// Set after the first PopulateView, so profile updates before that are ignored.
	/// </summary>
	private bool m_populated;

	protected void HandleProfileUpdate()
	{
		if(m_view.IsVisible && m_populated)
		{
			this.PopulateView();
		}
	}

	public override void OnViewEnabled()
	{
		base.OnViewEnabled();
		this.SetLevelBrackets();
		this.PopulateView();
	}

	/// <summary>
	/// Clears the view, then for each bracket adds only the heroes the player owns; brackets with
	/// no hero list are skipped.
	/// </summary>
	protected virtual void PopulateView()
	{
		m_view.ClearView();

		for(int j = m_settings.GetBracketCount(), i = 0; i < j; i++)
		{
			m_playerHeroes = PlayerItemUtils.GetHeroesForBracket(i);

			if(m_playerHeroes == null)
				continue;

			for(int t = 0; t < m_playerHeroes.Count; t++)
			{
				if(PlayerItemUtils.IsItemOwned(m_playerHeroes[t]))
				{
					m_view.SetHero(i, (m_playerHeroes[t].BaseGameItem as Hero).ItemModel, m_playerHeroes[t].Level);
				}
			}
		}

		m_populated = true;
	}

	/// <summary>
	/// p_level is the bracket index; passing this as callback lets the invite modal's back button
	/// return here, with event mode off.
	/// </summary>
	public void SelectedLevel(int p_level)
	{
		this.m_view.Hide();
		QCApplication.Instance.UI.Modal.InviteFriends.Show(this, p_level, false);	
	}

	/// <summary>
	/// Finds the first player hero whose model matches p_heroName and opens its level-up purchase
	/// with this modal as caller; otherwise it only logs.
	/// </summary>
	public void HandleLevelUp(string p_heroName)
	{
		m_view.Hide();
		PlayerHero t_playerHero = PlayerItemContainer.Instance.GetPlayerItemsByType<PlayerHero>().Where(item => item.BaseGameItem.ItemModel == p_heroName).FirstOrDefault();
		if(t_playerHero != null)
		{
			Debug.Log("HandleLevelUpButton at LevelSelectionModal");
			QCApplication.Instance.UI.Modal.Purchase.DisplayLevelUp(t_playerHero, this);
		}
		else
		{
			Debug.Log("Hasn't found hero");
		}
	}
}
