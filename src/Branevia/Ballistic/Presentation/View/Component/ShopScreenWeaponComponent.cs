/*
 * Shows the shop's weapon list for one item quality tier and covers it with a level-gate panel
 * when that tier is locked. A quality button click optionally sends OnClick to m_callInOut first,
 * then waits 0.1 seconds, then moves filter 1 to that quality. FillPanel reads the tier from the
 * first item and asks the view whether that tier's gate is locked. If it is, FillPanel fills the
 * requirement, price and tier labels. m_currentItemQuality, set in FillPanel, is the tier the gate
 * buy click sends to the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.branevia.ballistic.model.item.game;
using Branevia.Ballistic.Presentation.Adapter;
using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game.levelgate.weaponshop;

namespace Branevia.Ballistic.Presentation.View.Component {
	public class ShopScreenWeaponComponent : ShopScreenComponent {
		#region Serialized Objects
		[SerializeField]
		private GameObject m_goLocked;
		[SerializeField]
		private UILabel m_lblRequirements;
		[SerializeField]
		private UILabel m_lblGatePrice;
		[SerializeField]
		private GameObject m_goBuyNow;
		[SerializeField]
		private GameObject m_defaultQualityButton;
		[SerializeField]
		private List<GameObject> m_stuffToHideWhenQualityLocked;
		[SerializeField]
		private UILabel m_lockedTierNameLabel;
		[SerializeField]
		private UILabel m_previousTierLabel;
		#endregion

		/// <summary>
		/// Tier of the last non-empty list given to FillPanel. Both FillLevelGateInfo and the gate
		/// buy click read it.
		/// </summary>
		private ItemQuality m_currentItemQuality;

		public ShopScreenWeaponComponent() {
		}

		private void OnWeaponQualityClick(GameObject p_sender) {
			ShopScreenItemQualityButton qualityButton = p_sender.GetComponent<ShopScreenItemQualityButton>();

			if (qualityButton == null) {
				Debug.LogError("[ShopScreenWeaponComponent] Button " + p_sender.name + " it not a ShopScreenItemQualityButton");
				return;
			}

			// With m_callInOut present, its OnClick message runs first and the filter change waits
			// 0.1 seconds. Without it the change starts with no wait.
			float delay = 0;

			if (m_callInOut) {
				m_callInOut.SendMessage("OnClick");
				delay = 0.1f;
			}

			StartCoroutine(ChangeQualityRoutine(qualityButton, delay));
		}

		public override void FillPanel(List<IItemAdapter> p_list) {
			base.FillPanel(p_list);

			// The lock overlay is hidden before the empty check. A null or empty list therefore
			// leaves it hidden and skips the locked-state objects and the grid reposition below.
			m_goLocked.SetActive(false);

			if (p_list == null || p_list.Count <= 0) {
				return;
			}

			// All items are taken to share one tier, read from the first item.
			m_currentItemQuality = p_list[0].GetItemQuality();

			bool isLocked = m_view.IsGateLocked(m_currentItemQuality);

			if (isLocked) {
				m_goEmptyWarning.SetActive(false);

				m_goLocked.SetActive(true);

				FillLevelGateInfo(m_view.GetHeroCountRequirements(m_currentItemQuality), m_view.GetLevelGatePrice(m_currentItemQuality));

				m_goBuyNow.GetComponent<UIButtonMultiTarget>().isEnabled = m_view.CanPurchaseUnlockGate(m_currentItemQuality);
			}

			foreach (GameObject obj in m_stuffToHideWhenQualityLocked) {
				obj.SetActive(!isLocked);
			}

			m_grid.repositionNow = true;
		}

		private void FillLevelGateInfo(List<HeroCountRequirement> p_list, int p_price) {
			if (p_list == null || p_list.Count <= 0) {
				return;
			}

			string reqs = string.Empty;

			for (int i = 0; i < p_list.Count; i++) {
				int level = p_list[i].RequiredLevel;
				int number = p_list[i].RequiredCount;

				// A newline goes between lines but not after the last, so two requirements give
				// "A\nB".
				string phrase = i < p_list.Count - 1 ? "\n" : string.Empty;

				reqs += string.Format(NGUILocalization.Localize("x_classes_at_level_y"), number, level) + phrase;
			}

			m_lblRequirements.text = reqs;
			m_lblGatePrice.text = p_price.ToString();

			m_lockedTierNameLabel.text = string.Format(NGUILocalization.Localize("x_tier_locked"), NGUILocalization.Localize(m_currentItemQuality.ToString().ToLower())).ToUpper();
			m_lockedTierNameLabel.color = ColorMapper.Instance.GetItemColor(m_currentItemQuality).QualityColor;

			// Previous tier by numeric value, clamped to 0..5. Tier 3 gives 2, while tier 0 stays
			// 0 and so checks its own gate.
			ItemQuality previousQuality = (ItemQuality)Mathf.Clamp((int)m_currentItemQuality - 1, 0, 5);

			if (m_view.IsGateLocked(previousQuality)) {
				m_previousTierLabel.gameObject.SetActive(true);
				m_previousTierLabel.text = string.Format(NGUILocalization.Localize("needs_x_tier_unlocked"), NGUILocalization.Localize(previousQuality.ToString().ToLower())).ToUpper();
				m_previousTierLabel.color = ColorMapper.Instance.GetItemColor(previousQuality).QualityColor;
			}
			else {
				m_previousTierLabel.gameObject.SetActive(false);
			}
		}

		private void OnLevelGateBuyClick() {
			m_view.OnLevelGateBuyClick(m_currentItemQuality);
		}

		protected override void ResetFilters() {
			base.ResetFilters();

			// Index 1 on filter 1 matches the quality with numeric value 0 under the 1 + quality
			// mapping in ChangeQualityRoutine.
			m_indexes[1] = 1;
		}

		protected override void InitializeFilters() {
			base.InitializeFilters();

			m_indexes[1] = 1;
		}

		protected override void OnEnable() {
			base.OnEnable();

			StartCoroutine(SelectDefaultQualityRoutine());
		}

		private IEnumerator SelectDefaultQualityRoutine() {
			// Polls once per frame until the default quality button is active in the hierarchy,
			// then sends it the toggle message.
			while (!m_defaultQualityButton.activeInHierarchy) {
				yield return null;
			}

			if (m_defaultQualityButton) {
				m_defaultQualityButton.SendMessage("ActiveToggle");
			}


			yield return null;
		}

		private IEnumerator ChangeQualityRoutine(ShopScreenItemQualityButton p_button, float p_delay) {
			yield return new WaitForSeconds(p_delay);

			int filterNumber = 1;
			// Filter indexes run one above the quality value, so a quality with value 2 selects
			// index 3.
			int filterIndex = 1 + (int)p_button.Quality;

			SetFilterIndex(filterNumber, filterIndex);
		}
	}
}
