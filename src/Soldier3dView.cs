/*
 * Hosts the 3D hero model under SoldierParent and drives its show, hide and interaction
 * animations, each triggered by sending OnClick to a serialized object. Show and Hide first move
 * their call-in and call-out objects under the shared CallInOutRoot. m_active records whether the
 * soldier call-in has played. m_activateSoldierOnEnable records whether it should play on the next
 * enable; a coroutine checks it one frame after enabling. Update turns the loading indicator on
 * and off from m_active and the flag set by ShowLoading. While enabled, the view swaps the global
 * shadow distance for its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ballistic.Appendages;
using UnityEngine;

public class Soldier3dView : BallisticScreen
{
	[SerializeField]
	private GameObject		m_goCallIn;
	[SerializeField]
	private GameObject		m_goCallOut;

	[SerializeField]
	private GameObject		m_soldierInButton;
	[SerializeField]
	private GameObject		m_soldierOutButton;

	[SerializeField]
	private GameObject		m_loadingVanityCallIn;
	[SerializeField]
	private GameObject		m_loadingVanityCallOut;

	[SerializeField]
	private AnimationClip	m_showVanityAnimation;
	[SerializeField]
	private AnimationClip	m_hideVanityAnimation;

	[SerializeField]
	private Material		m_showVanityMaterial;

	public Transform		SoldierParent;
	private GameObject		m_goHero;

	/// <summary>
	/// True when the soldier call-in should play on the next enable. OnDisable and EnableControls
	/// set it; DisableControls clears it.
	/// </summary>
	private bool			m_activateSoldierOnEnable;

	private Soldier3dController.RequestOrigin		m_currentRequestOrigin;

	protected Soldier3dController m_controller { get { return base.m_controller as Soldier3dController; } }

	/// <summary>
	/// Whether the soldier call-in has played since the last disable; it stops ActivateSoldier and
	/// DisableControls from firing twice.
	/// </summary>
	private bool			m_active;

	private bool			m_shouldShowLoading;
	private bool			m_showingLoading;

	[SerializeField]
	private DefaultIndexComponent m_colorButtonController;

	private float			m_defaultShadowDistance;

	public override void Show()
	{
		if (IsVisible)
			return;
		base.Show();
		// The call-in object is moved under the shared root before it fires; Hide does the same
		// for the call-out.
		if(m_goCallIn.transform.parent != QCApplication.Instance.UI.CallInOutRoot.transform)
		{
			m_goCallIn.transform.parent = QCApplication.Instance.UI.CallInOutRoot.transform;
		}
		m_goCallIn.SendMessage("OnClick");
	}

	public override void Hide()
	{
		if (!IsVisible)
			return;
		base.Hide();
		if(m_goCallOut.transform.parent != QCApplication.Instance.UI.CallInOutRoot.transform)
		{
			m_goCallOut.transform.parent = QCApplication.Instance.UI.CallInOutRoot.transform;
		}
		m_goCallOut.SendMessage("OnClick");
	}

	public void DisableControls()
	{
		m_activateSoldierOnEnable = false;
		if (!m_active)
			return;
		m_active = false;
		m_soldierOutButton.SendMessage("OnClick");
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// The current global value is saved on every enable and restored in OnDisable.
		m_defaultShadowDistance = QualitySettings.shadowDistance;
		QualitySettings.shadowDistance = m_soldierShadowDistance;
		// A ray camera is looked up only when the viewer exists and has none.
		if (m_viewer != null && m_viewer.RayCamera == null)
		{
			BGCamera bgCamera = FindObjectOfType<BGCamera>();
			if (bgCamera != null)
				m_viewer.RayCamera = bgCamera.camera;
		}
		StartCoroutine(CheckActivation());
	}

	private IEnumerator CheckActivation()
	{
		// Waits one frame, so a DisableControls call in the same frame as the enable cancels
		// activation.
		yield return null;
		if (m_activateSoldierOnEnable)
		{
			ActivateSoldier();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		QualitySettings.shadowDistance = m_defaultShadowDistance;
		m_active = false;
		// Re-arms automatic activation for the next enable, unless DisableControls clears it
		// first.
		m_activateSoldierOnEnable = true;
	}

	public void SetHeroModel(GameObject p_goHero)
	{
		// The previous model is destroyed, and the passed object is parented here from now on; a
		// null argument throws below.
		if (m_goHero != null)
			Destroy(m_goHero);
		m_goHero = p_goHero;
		m_goHero.transform.parent = SoldierParent;
		m_goHero.transform.localPosition = Vector3.zero;
		m_goHero.transform.localRotation = Quaternion.identity;
	}


	public void EnableControls()
	{
		m_colorButtonController.ResetIndex();
        m_activateSoldierOnEnable = true;
		// activeSelf checks only this object; while it is inactive, activation waits for the flag
		// on the next enable.
		if(this.gameObject.activeSelf)
			ActivateSoldier();
	}

	public void SetRequestOrigin(Soldier3dController.RequestOrigin p_origin)
	{
		m_currentRequestOrigin = p_origin;
	}

	private void ZoomInClick()
	{
		// SetRequestOrigin must be called first; any origin other than these three throws.
		switch (m_currentRequestOrigin)
		{
			case Soldier3dController.RequestOrigin.Overview:
				m_goOverviewBack.SetActive(true);
				break;
			case Soldier3dController.RequestOrigin.OverviewSkins:
				m_goOverviewSkinsBack.SetActive(true);
				break;
			case Soldier3dController.RequestOrigin.ShopSkins:
				m_goShopSkinBack.SetActive(true);
				break;
			default:
				throw new ArgumentOutOfRangeException("RequestOrigin not valid: " + m_currentRequestOrigin);
		}
	}

	private void ActivateSoldier()
	{
		if (m_active) return;
		m_active = true;
		m_soldierInButton.SendMessage("OnClick");
	}

	public void ShowLoading(bool p_show)
	{
		m_shouldShowLoading = p_show;
	}

	public void RemoveAppendage(Appendage p_appendage)
	{
		if (p_appendage != null && p_appendage.gameObject != null)
		{
			Destroy(p_appendage.gameObject);
		}
	}

	public void PrepareAppendages(List<Appendage> p_appendages)
	{

	}

	public void RequestTeamColorChange()
	{
		m_viewer.RefreshSkinColor();
	}

	private void Update()
	{
		// The loading indicator shows only while the soldier is active and loading has been
		// requested, and its call-in or call-out fires only when that changes. For example,
		// ShowLoading(true) while active plays the call-in once; a later DisableControls sets
		// m_active false, and the next Update plays the call-out.
		bool showingVanity = m_active && m_shouldShowLoading;
		if (!m_showingLoading && showingVanity)
		{
			m_loadingVanityCallIn.SendMessage("OnClick");
			m_showingLoading = true;
		}
		else if (m_showingLoading && !showingVanity)
		{
			m_loadingVanityCallOut.SendMessage("OnClick");
			m_showingLoading = false;
		}
	}

	[SerializeField]
	private SoldierViewer m_viewer;

	[SerializeField]
	private GameObject m_goOverviewBack;
	[SerializeField]
	private GameObject m_goOverviewSkinsBack;
	[SerializeField]
	private GameObject m_goShopSkinBack;

	/// <summary>
	/// Shadow distance in world units, applied while this view is enabled; it defaults to 5.
	/// </summary>
	[SerializeField]
	private float m_soldierShadowDistance = 5f;
}
