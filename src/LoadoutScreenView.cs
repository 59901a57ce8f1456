/*
 * Presents a hero's loadouts and skill tree. It fills the weapon slots and names, marks each skill
 * button Available, Locked or Selected from the owned skills, and shows the chosen skill's
 * description with an unlock button gated by skill points. Button events are wired in Start and
 * unwired in OnDestroy, and they route clicks to the loadout controller, which calls back into the
 * public setters. Loadout and description changes wait half the description animation before
 * applying, and m_currentIcon ties the selected skill button to the description, the unlock button
 * and the unlock request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Branevia.Ballistic.Presentation.View;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;
using com.branevia.ballistic.model.item.game.hero.skill;
using com.branevia.ballistic.model.item.player;
using com.branevia.ballistic.model.settings;
using com.branevia.platform;

public class LoadoutScreenView : BallisticScreen
{
	
	#region Properties
	/// <summary>
	/// This is null when no controller is set or when it is another type, which is why the handlers
	/// check it.
	/// </summary>
	protected LoadoutScreenController m_controller { get { return base.m_controller as LoadoutScreenController; } }
	#endregion
	
	#region Inspector Variables
	
	public UIButtonMultiTarget CallArsenalButton;

	[SerializeField]
	private DynamicIconComponent m_primaryIcon;

	[SerializeField]
	private DynamicIconComponent m_secondaryIcon;

	[SerializeField]
	private DynamicIconComponent m_meleeIcon;

	[SerializeField]
	private DynamicIconComponent m_explosiveIcon;
	
	public UILabel PrimaryWeaponName;
	public UILabel SecondaryWeaponName;
	public UILabel MeleeWeaponName;
	public UILabel ExplosiveName;
	
	public UISprite[] DescriptionIconMaterial;
	public UILabel[] DescriptionSkillName;
	public UILabel[] DescriptionText;
	public UILabel DescriptionCost;
	
	public UILabel AvailablePoints;
	/// <summary>
	/// Holds the last value given to SetSkillPoints, which is compared against a skill's cost to
	/// decide whether the unlock button appears.
	/// </summary>
	private int m_skillPoints;
	
	[SerializeField]
	public List<LoadoutSkillButton> SkillIconList;
	
	public UIButtonMultiTarget UnlockSkillButton;
	public UIButtonMultiTarget RespecButton;
	public UIButtonMultiTarget BuyLevelButton;
	/// <summary>
	/// Rename uses this index to find the button whose input field to update; this class reads it
	/// but never assigns it.
	/// </summary>
	public int LoadoutIndex;
	[SerializeField]
	public List<LoadoutNumberButton> LoadoutButtonList;
	
	/// <summary>
	/// Index into SkillIconList of the selected skill, read by the description, unlock-button and
	/// unlock-request code; it starts at 0.
	/// </summary>
	private int m_currentIcon;
	
	/// <summary>
	/// Half of this clip's length sets the delay before loadout and description changes apply.
	/// </summary>
	public AnimationClip DescriptionAnimationClip;

	[SerializeField]
	private GameObject m_unlockIndication;

	[SerializeField]
	private ScrollablePanel m_panel;
	#endregion
	
	#region Unity Callbacks
	protected override void Start()
	{
		base.Start();
		Debug.Log("LoadoutScreenView Start");
		RespecButton.OnClickEvent += RespecClick;
		BuyLevelButton.OnClickEvent += BuyLevelClick;
		UnlockSkillButton.OnClickEvent += UnlockSkillClick;
		// Handlers are attached before the controller check, so the buttons stay wired even when
		// setup is skipped.
		for(int i = 0; i < LoadoutButtonList.Count; i++)
		{
			LoadoutButtonList[i].onLoadoutButtonClick += HandleonLoadoutButtonClick;
			LoadoutButtonList[i].InputField.onSubmit += OnLoadoutRename;
		}
		
		for(int i = 0; i < SkillIconList.Count; i++)
		{
			SkillIconList[i].onLoadoutSkillButtonClick += HandleOnSkillClick;
		}
		
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		m_controller.StartSetup();
	}
	
	public void OnLoadoutRename(string p_string)
	{
		if(string.IsNullOrEmpty(p_string))
			return;
		// Empty names are ignored; otherwise the field's default text shows the new name at once
		// and the controller receives it.
		LoadoutButtonList[LoadoutIndex].InputField.defaultText = p_string;
		m_controller.OnLoadoutRename(p_string);
		// EnableLoadoutInput reactivates the input field after half a second.
		Invoke("EnableLoadoutInput", 0.5f);
	}
	private void EnableLoadoutInput()
	{
		LoadoutButtonList[LoadoutIndex].InputField.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Removes exactly the handlers added in Start.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		RespecButton.OnClickEvent -= RespecClick;
		BuyLevelButton.OnClickEvent -= BuyLevelClick;
		UnlockSkillButton.OnClickEvent -= UnlockSkillClick;
		for(int i = 0; i < LoadoutButtonList.Count; i++)
		{
			LoadoutButtonList[i].onLoadoutButtonClick -= HandleonLoadoutButtonClick;
			LoadoutButtonList[i].InputField.onSubmit -= OnLoadoutRename;
		}
		for(int i = 0; i < SkillIconList.Count; i++)
		{
			SkillIconList[i].onLoadoutSkillButtonClick -= HandleOnSkillClick;
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		// Reselects the controller's current loadout only after the controller reports that it has
		// started.
		if(m_controller.m_controllerStarted)
		{
			SelectLoadoutButton(m_controller.LoadoutIndex);
		}
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		for(int i = 0; i < LoadoutButtonList.Count; i++)
		{
			// Closes any open name inputs while the screen is hidden.
			LoadoutButtonList[i].DeactivateInput();
		}
	}
	
	public void SelectLoadoutButton(int p_loadoutIndex)
	{
		LoadoutButtonList[p_loadoutIndex].SetClicked();
		LoadoutButtonList[p_loadoutIndex].InputField.gameObject.SetActive(true);
		// Scrolls so the selected button sits up to three places from the top, clamped at 0: index
		// 5 jumps to 2, and index 2 jumps to 0.
		m_panel.JumpTo(p_loadoutIndex - 3 > 0 ? p_loadoutIndex - 3 : 0, false);
	}
	
	void HandleonLoadoutButtonClick(LoadoutNumberButton p_loadoutButton)
	{
		// Available loadouts switch only while the screen is visible; unavailable ones start a
		// purchase request instead.
		if(p_loadoutButton.IsAvailable)
		{
			if(IsVisible)
			{
				StartCoroutine(ChangeLoadout(p_loadoutButton.LoadoutIndex));
			}
		}
		else
		{
			RequestBuyLoadOut();
		}
	}
	
	void HandleOnSkillClick(LoadoutSkillButton p_skillButton)
	{
		// Stores the clicked button's list position first, since UpdateDescription reads
		// m_currentIcon for the cost and unlock state.
		SetSelectedIconIndex(p_skillButton.ListIndex);
		StartCoroutine(UpdateDescription(p_skillButton.SkillId));
		
	}

	public IEnumerator ShowBuyEffect(int p_loadoutIndex)
	{
		// Delays the button's buy effect by half a second.
		yield return new WaitForSeconds(0.5f);
		LoadoutButtonList[p_loadoutIndex].ShowBuyEffect();
	}
	
	public IEnumerator ChangeLoadout(int p_loadoutIndex)
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			yield break;
		}
		// With a 0.6 second clip, the controller update happens after 0.3 seconds.
		float timeToWait = DescriptionAnimationClip.length / 2f;
		yield return new WaitForSeconds(timeToWait);
		m_controller.UpdateLoadout(p_loadoutIndex);
	}
	
	#endregion  
	
	#region Public Main Methods
	public void SetAvailableLoadouts(int p_count)
	{
		for(int i = 0; i < LoadoutButtonList.Count; i++)
		{
			// Buttons with an index below p_count are enabled: with 3 loadouts, buttons 0 to 2 are
			// enabled and the rest are disabled.
			LoadoutButtonList[i].EnableLoadout(i < p_count, false);
			if(i > p_count)
			{
				LoadoutButtonList[i].EnableLoadout(false, true);
			}
		}
	}
	
	public void RequestBuyLoadOut()
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		m_controller.RequestBuyLoadout();
	}
	
	public void SetWeapons(PlayerLoadout p_loadout)
	{
		string l_itemModel = p_loadout.PrimaryWeapon.BaseGameItem.ItemModel;
		string l_itemName = p_loadout.PrimaryWeapon.BaseGameItem.ItemName;
		// Each slot's game item is cast to Weapon for its skin name, and the same four steps
		// repeat for the secondary, melee and explosive slots.
		string l_itemSkinName = (p_loadout.PrimaryWeapon.BaseGameItem as Weapon).SkinName;

		m_primaryIcon.SetWeaponTexture(l_itemModel, l_itemSkinName);
		m_primaryIcon.SetBgSprite(p_loadout.PrimaryWeapon.BaseGameItem.Quality, false);

		// The name key is item_ plus the item name plus _name, followed by a line-break sequence.
		PrimaryWeaponName.text = NGUILocalization.Localize("item_" + l_itemName + "_name") + "\n\r";
		
		l_itemModel = p_loadout.SecondaryWeapon.BaseGameItem.ItemModel;
		l_itemName = p_loadout.SecondaryWeapon.BaseGameItem.ItemName;
		l_itemSkinName = (p_loadout.SecondaryWeapon.BaseGameItem as Weapon).SkinName;

		m_secondaryIcon.SetWeaponTexture(l_itemModel, l_itemSkinName);
		m_secondaryIcon.SetBgSprite(p_loadout.SecondaryWeapon.BaseGameItem.Quality, false);

		SecondaryWeaponName.text = NGUILocalization.Localize("item_" + l_itemName + "_name") + "\n\r";
		
		l_itemModel = p_loadout.MeleeWeapon.BaseGameItem.ItemModel;
		l_itemName = p_loadout.MeleeWeapon.BaseGameItem.ItemName;
		l_itemSkinName = (p_loadout.MeleeWeapon.BaseGameItem as Weapon).SkinName;

		m_meleeIcon.SetWeaponTexture(l_itemModel, l_itemSkinName);
		m_meleeIcon.SetBgSprite(p_loadout.MeleeWeapon.BaseGameItem.Quality, false);

		MeleeWeaponName.text = NGUILocalization.Localize("item_" + l_itemName + "_name") + "\n\r";
		
		l_itemModel = p_loadout.Explosive.BaseGameItem.ItemModel;
		l_itemName = p_loadout.Explosive.BaseGameItem.ItemName;
		l_itemSkinName = (p_loadout.Explosive.BaseGameItem as Weapon).SkinName;

		m_explosiveIcon.SetWeaponTexture(l_itemModel, l_itemSkinName);
		m_explosiveIcon.SetBgSprite(p_loadout.Explosive.BaseGameItem.Quality, false);

		ExplosiveName.text = NGUILocalization.Localize("item_" + l_itemName + "_name") + "\n\r";
	}
	
	public void OnWeaponClick(WeaponType p_type)
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		// Records the chosen slot type with the controller, then toggles the arsenal button and
		// sends it OnClick as if it were tapped.
		m_controller.SetWeaponSelected(p_type);
		CallArsenalButton.ActiveToggle();
		CallArsenalButton.SendMessage("OnClick");
	}
	
	/// <summary>
	/// The optional flag shows the unlock onboarding hint; omitting it hides the hint.
	/// </summary>
	public void SetSkillPoints(int p_points, bool p_displayUnlockOnBoarding = false)
	{
		m_skillPoints = p_points;
		AvailablePoints.text = p_points.ToString();

		if(m_unlockIndication != null)
		{
			m_unlockIndication.SetActive(p_displayUnlockOnBoarding);
		}
	}
	
	public void SetSkillTree(List<HeroSkillNode> p_skillNodes, List<HeroSkill> p_skillsOwned)
	{
		
		bool l_available;
		int l_nodeIndex;
		// Costs come from the first SkillCostSettings entry, looked up by the node's depth.
		List<SkillCostSettings> l_skillCostSettings =SettingsContainer.Instance.GetSettingsOfType<SkillCostSettings>();

		for(int i = 0; i < SkillIconList.Count; i++)
		{
			// Each button's SkillIndex selects its node in p_skillNodes, so buttons and nodes need
			// not share an order; ListIndex records the button's own position.
			l_nodeIndex = SkillIconList[i].SkillIndex;
			SkillIconList[i].SkillId = p_skillNodes[l_nodeIndex].SkillId;
			SkillIconList[i].AssetName = p_skillNodes[l_nodeIndex].SkillId.ToString();
			SkillIconList[i].ListIndex = i;
			SkillIconList[i].SkillCost = l_skillCostSettings[0].getCostByPosition(p_skillNodes[l_nodeIndex].Depth);
			// With nothing owned, only root nodes (nodes with no parents) are Available, and all
			// others are Locked.
			if(p_skillsOwned.Count == 0)
			{
				if(p_skillNodes[l_nodeIndex].ParentNodes == null || p_skillNodes[l_nodeIndex].ParentNodes.Count == 0)
				{
					SkillIconList[i].SetStatus(LoadoutSkillButton.State.Available);
				}
				else
				{
					SkillIconList[i].SetStatus(LoadoutSkillButton.State.Locked);
				}
			}
			else if(p_skillsOwned.Contains(p_skillNodes[l_nodeIndex].SkillId))
			{
				SkillIconList[i].SetStatus(LoadoutSkillButton.State.Selected);
			}
			else
			{
				// An unowned skill becomes Available when at least one of its parents is owned. If
				// B's parents are A and C and only C is owned, B is Available; a node with no
				// parents stays Locked once anything is owned.
				l_available = false;
				if(p_skillNodes[l_nodeIndex].ParentNodes != null && p_skillNodes[l_nodeIndex].ParentNodes.Count > 0)
				{
					foreach(HeroSkill l_parent in p_skillNodes[l_nodeIndex].ParentNodes)
					{
						if(p_skillsOwned.Contains(l_parent))
						{
							l_available = true;
						}
					}
				}
				if(l_available)
				{
					SkillIconList[i].SetStatus(LoadoutSkillButton.State.Available);
				}
				else
				{
					SkillIconList[i].SetStatus(LoadoutSkillButton.State.Locked);
				}
			}
			
		}
	}
	
	public void SetSelectedIconIndex(int p_iconIndex)
	{
		m_currentIcon = p_iconIndex;
	}
	public void RefreshSelectedIcon()
	{
		// Both description panels are looked up by fixed child paths and hidden first; a missing
		// path leaves that panel untouched.
		Transform l_availableDescription = transform.Find("overview_skills/_skills_screen/skills/skills/_description/available_des");
		Transform l_unavailableDescription = transform.Find("overview_skills/_skills_screen/skills/skills/_description/unavailable_des");

		if(l_availableDescription != null)
		{
			l_availableDescription.gameObject.SetActive(false);
		}

		if(l_unavailableDescription != null)
		{
			l_unavailableDescription.gameObject.SetActive(false);
		}

		// When the screen is visible, the text changes after the animation delay; when it is
		// hidden, the text is written immediately.
		if(IsVisible)
		{
			// Only an Available skill uses the Selected toggle and the available panel; Locked and
			// Selected skills both take the other branch.
			if(SkillIconList[m_currentIcon].GetStatus() == LoadoutSkillButton.State.Available)
			{
				SkillIconList[m_currentIcon].Selected.ActiveToggle();

				if(l_availableDescription != null)
				{
					l_availableDescription.gameObject.SetActive(true);
				}
			}
			else
			{
				SkillIconList[m_currentIcon].Locked.ActiveToggle();

				if(l_unavailableDescription != null)
				{
					l_unavailableDescription.gameObject.SetActive(true);
				}
			}
			StartCoroutine(UpdateDescription(SkillIconList[m_currentIcon].SkillId));
		}
		else
		{
			SetDescription(SkillIconList[m_currentIcon].SkillId);
		}
	}
	
	public IEnumerator UpdateDescription(HeroSkill p_skill)
	{
		// Waits half the clip's length before writing, for example 0.25 seconds for a 0.5 second
		// clip.
		float timeToWait = DescriptionAnimationClip.length / 2f;
		
		yield return new WaitForSeconds(timeToWait);

		for(int i = 0; i < DescriptionSkillName.Length; i++)
		{
			// Name labels receive the upper-cased localized skill_<skill>_name text; the immediate
			// SetDescription path writes it without upper-casing and leaves the icon sprites
			// unchanged.
			DescriptionSkillName[i].text = NGUILocalization.Localize("skill_" + p_skill.ToString() + "_name").ToUpper();
		}

		for(int i = 0; i < DescriptionText.Length; i++)
		{
			DescriptionText[i].text = NGUILocalization.Localize("skill_" + p_skill.ToString() + "_description");
		}

		for(int i = 0; i < DescriptionIconMaterial.Length; i++)
		{
			// The sprite name is the skill enum's name, and MakePixelPerfect resizes each sprite
			// to its native size.
			DescriptionIconMaterial[i].spriteName = p_skill.ToString();
            DescriptionIconMaterial[i].MakePixelPerfect();
		}

		SetUnlockButtonByStatus(SkillIconList[m_currentIcon].GetStatus());

		// The cost text comes from the selected button, not from p_skill, so m_currentIcon must
		// already point at that skill.
		DescriptionCost.text = NGUILocalization.Localize("skill_cost") + " :" + SkillIconList[m_currentIcon].SkillCost.ToString() + " " + NGUILocalization.Localize("skill_points");
	}
	
	public void SetDescription(HeroSkill p_skill)
	{
		for(int i = 0; i < DescriptionSkillName.Length; i++)
		{
			DescriptionSkillName[i].text =  NGUILocalization.Localize("skill_" + p_skill.ToString() + "_name");
		}
		
		for(int i = 0; i < DescriptionText.Length; i++)
		{
			DescriptionText[i].text = NGUILocalization.Localize("skill_" + p_skill.ToString() + "_description");
		}

		SetUnlockButtonByStatus(SkillIconList[m_currentIcon].GetStatus());
		
		DescriptionCost.text = NGUILocalization.Localize("skill_cost") + " :" + SkillIconList[m_currentIcon].SkillCost.ToString() + " " + NGUILocalization.Localize("skill_points");
	}

	private void SetUnlockButtonByStatus(LoadoutSkillButton.State p_iconStatus)
	{
		// The button is shown only for an Available skill the player can afford: 3 points with a
		// cost of 2 shows it, while a cost of 4 hides it.
		if(p_iconStatus == LoadoutSkillButton.State.Available && m_skillPoints >= SkillIconList[m_currentIcon].SkillCost)
		{
			UnlockSkillButton.gameObject.SetActive(true);
		}
		else
		{
			UnlockSkillButton.gameObject.SetActive(false);
		}
	}
	
	public void EnableRespec(bool p_enable)
	{
		// DisableButton takes the inverse flag, so passing true here enables the button.
		RespecButton.DisableButton(!p_enable);
	}
	public void EnableBuyLevel(bool p_enable)
	{
		BuyLevelButton.DisableButton(!p_enable);
	}
	#endregion
	
	#region Private Button Callbacks
	private void UnlockSkillClick(UIButtonColorMultiTarget p_button)
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		// Sends the selected skill and its cost as read from the button.
		m_controller.RequestUnlockSkill(SkillIconList[m_currentIcon].SkillId, SkillIconList[m_currentIcon].SkillCost);
	}
	
	private void RespecClick(UIButtonColorMultiTarget p_button)
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		m_controller.RequestRespec();
	}
	
	private void BuyLevelClick(UIButtonColorMultiTarget p_button)
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		m_controller.RequestBuyLevel();
	}
	#endregion
	
	#region TestFunction
	public void TesteFunction()
	{
		if(m_controller == null)
		{
			Debug.LogWarning("No controller set for LoadoutScreenView");
			return;
		}
		// Uses the first PlayerHero item the container returns and passes its game hero to the
		// controller.
		PlayerHero l_playerHero = PlayerItemContainer.Instance.GetPlayerItemOfType(PlayerItemType.PlayerHero)[0] as PlayerHero;
		com.branevia.ballistic.model.item.game.hero.Hero l_hero = l_playerHero.BaseGameItem as com.branevia.ballistic.model.item.game.hero.Hero;
		
		m_controller.SetHeroSelected(l_hero, l_playerHero);
		
	}

	public void SetLoadoutName(int p_index, string p_string)
	{
		// Keeps the button's label and its input's default text in step.
		LoadoutButtonList[p_index].SetLoadoutName(p_string);
		LoadoutButtonList[p_index].InputField.defaultText = p_string;
	}

	#endregion
}
