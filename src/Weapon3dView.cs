/*
 * Displays a weapon model in a 3D preview that the user spins by dragging. SetModel parents the
 * model and starts BoundsRoutine, which measures the model, moves the camera back far enough to
 * frame it and centres the rotation pivot before showing it. SetWeapon fills in the labels and
 * glow colour. Each frame Update turns mouse drags into two decaying rotation speeds for the
 * SmoothRotation pivot. Disabling the screen destroys the model, so SetModel must run again before
 * the next showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Branevia.Ballistic.Presentation.Tools;
using com.branevia.ballistic.model.item.game;
using com.branevia.ballistic.model.item.game.weapon;


public class Weapon3dView : BallisticScreen
{
    [SerializeField] private Camera m_camera;
    [SerializeField] private Transform m_weaponModelParent;
    [SerializeField] private GameObject m_loadingLabel;

    [SerializeField] private UILabel m_weaponNameLabel;
    [SerializeField] private UILabel m_weaponTypeLabel;

    [SerializeField] private SmoothRotation m_cameraRotation;

    [SerializeField] private AnimatedMaterialProperty m_glow;

    [SerializeField] private float m_rotationSpeed;
    [SerializeField] private float m_rotationDamp;

    /// <summary>
    /// Dead zones in screen pixels: a drag only adds speed once the pointer is more than this far
    /// from the press point on that axis.
    /// </summary>
    [SerializeField] private float m_deltaForY = 20.0f;
    [SerializeField] private float m_deltaForX = 20.0f;
	        
	[SerializeField] private float m_maxRotationSpeed;
	[SerializeField] private float m_scaleFix;
    [SerializeField] private float m_ratioToHorizontalFix;
    [SerializeField] private float m_scaleFixHorizontal;
    
    /// <summary>
    /// Speeds whose size falls below this are snapped to zero so the spin stops.
    /// </summary>
    [SerializeField] private float m_speedClamp = 0.05f;

    private float m_lastMouseX, 
	              m_lastMouseY, 
	              m_currentSpeed, 
	              m_currentSpeedX,
	              m_mouseDelta,
	              m_mouseDeltaY,
	              m_lastClickX, 
	              m_lastClickY;
    
    private GameObject m_currentWeapon;
    
    protected Weapon3dController m_controller
    {
        get
        {
            return base.m_controller as Weapon3dController;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (m_currentWeapon != null)
        {
            Destroy(m_currentWeapon);
        }
    }

    public void SetModel(GameObject p_go)
    {
        if (m_currentWeapon != null)
        {
            Destroy(m_currentWeapon);
        }
        
        p_go.transform.parent = m_weaponModelParent;
        p_go.transform.localPosition = Vector3.zero;
        p_go.transform.localRotation = Quaternion.identity;
        p_go.transform.localScale = Vector3.one;
        
        m_currentWeapon = p_go;
        
        FixBounds();
    }

    public void SetWeapon(string p_name, WeaponCategory p_cat, ItemQuality p_quality)
    {
        m_weaponTypeLabel.text = NGUILocalization.Localize(p_cat.ToString().ToLower());
        // e.g. name "Rifle" looks up "item_rifle_name"; the type label uses the lowered category
        // name as its key.
        m_weaponNameLabel.text = NGUILocalization.Localize("item_" + p_name.ToLower() + "_name");

        Color quality = ColorMapper.Instance.GetItemColor(p_quality).QualityColor;

        if (m_glow != null)
        {
            m_glow.ColorValue = quality;
            m_glow.renderer.material.color = quality;
        }

    }

    public void ShowWeapon()
    {
        ShowAndCheckVisibility(false);
        m_loadingLabel.SetActive(false);
        m_currentWeapon.SetActive(true);
    }

    private void FixBounds() 
	{
		// Resets the pivot to a 90 degree yaw before measuring, so each model starts from the same
		// view.
		m_cameraRotation.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
		StartCoroutine(BoundsRoutine());
    }

    IEnumerator ResetRotation()
    {
        do
        {
            yield return null;
        } while (!m_cameraRotation.gameObject.activeInHierarchy);

        m_cameraRotation.SendMessage("ResetRotation");
    }
    
    IEnumerator BoundsRoutine()
    {
        // Detached and at unit scale so the measured bounds are in world units, free of the
        // parent's transform.
        m_currentWeapon.transform.parent = null;
        m_currentWeapon.transform.localScale = Vector3.one;
        m_currentWeapon.SetActive(true);

        yield return new WaitForEndOfFrame();
		var renderers = m_currentWeapon.GetComponentsInChildren<Renderer>(true);
		Bounds biggestBounds = new Bounds(), totalBounds = new Bounds();
		bool first = false;

		foreach (var renderer in renderers)
		{
			// A trigger BoxCollider fitted to each renderer supplies its world bounds; as a
			// trigger it does not block physics.
			BoxCollider box = renderer.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;

			if (!first)
			{
				first = true;
				// Seeding the empty bounds at the first box's centre keeps Encapsulate from
				// stretching the total toward the world origin.
				totalBounds.center = box.bounds.center;
				biggestBounds.center = box.bounds.center;
			}

			totalBounds.Encapsulate(box.bounds);

			// Tracks the single largest part by diagonal length; its x and z centre later become
			// the pivot.
			if (box.bounds.size.magnitude > biggestBounds.size.magnitude)
			{
				biggestBounds = box.bounds;
			}
		}

		// Height over depth; a low ratio marks a long, flat model, which is framed by its length
		// instead.
		var ratio = totalBounds.size.y / totalBounds.size.z;

		//Attach model to model spawnpoint
		m_currentWeapon.transform.parent = m_weaponModelParent;
        m_currentWeapon.transform.localPosition = Vector3.zero;
        m_currentWeapon.transform.localRotation = Quaternion.identity;
        m_currentWeapon.transform.localScale = Vector3.one;

        // Calculating FOV
        float radAngle = m_camera.fieldOfView * Mathf.Deg2Rad;
        // Horizontal FOV from vertical FOV and aspect, e.g. 60 degrees at 16:9 gives 2 *
        // atan(0.577 * 1.778), about 91.5 degrees.
        float radHFOV = 2 * Mathf.Atan(Mathf.Tan(radAngle/2) * m_camera.aspect);

		// Distance from the vertical extent, which is half the height and is halved again, e.g.
		// height 2 at 60 degrees gives 0.5 / 0.577, about 0.87 times m_scaleFix.
		var newZ = totalBounds.extents.y / 2 / Mathf.Tan(m_camera.fieldOfView / 2 * Mathf.Deg2Rad) * m_scaleFix;
		if (ratio < m_ratioToHorizontalFix)
        {
            // Uses half the depth against half the horizontal FOV, scaled by m_scaleFixHorizontal.
            newZ = totalBounds.size.z * 0.5f / Mathf.Tan(radHFOV * 0.5f) * m_scaleFixHorizontal;
        }
		// The camera sits newZ units behind the pivot on its local z axis and keeps its x and y.
		m_camera.transform.localPosition = new Vector3(m_camera.transform.localPosition.x, m_camera.transform.localPosition.y, -newZ);
		m_cameraRotation.transform.position = new Vector3(biggestBounds.center.x, totalBounds.center.y, biggestBounds.center.z);

	    ShowWeapon();
    }

    private float GetFieldOfView(Vector3 objectPosition, float objectHeight)
    {
        Vector3 toObject = objectPosition - m_camera.transform.position;
        float distance = Vector3.Dot(toObject, m_camera.transform.forward);
        float halfAngle = Mathf.Atan(objectHeight * 0.5f / distance);
        return halfAngle * 2f * Mathf.Rad2Deg;
    }
    
    #region UPDATE
    private void Update()
    {
        CheckMouseMovement();
        DoRotation();

        // Stored after input is handled, so the next frame's CheckMouseMovement compares against
        // this frame's pointer position.
        m_lastMouseX = Input.mousePosition.x;
        m_lastMouseY = Input.mousePosition.y;
    }

    private void DoRotation()
    {
        if (m_currentSpeed != 0)
        {
            if (m_currentSpeed > 0)
            {
                // Decays toward zero by m_rotationDamp per second, e.g. 0.5 with damp 1 over a
                // 0.02 s frame becomes 0.48.
                m_currentSpeed -= Time.deltaTime * m_rotationDamp;
            }
            else
            {
                m_currentSpeed += Time.deltaTime * m_rotationDamp;
            }

            // e.g. with a clamp of 0.05, a speed of 0.04 is set to 0.
            if ((m_currentSpeed < m_speedClamp && m_currentSpeed > 0) || (m_currentSpeed > -m_speedClamp && m_currentSpeed < 0))
            {
                m_currentSpeed = 0;
            }

            m_currentSpeed = Mathf.Clamp(m_currentSpeed, -m_maxRotationSpeed, m_maxRotationSpeed);
        }

        if (m_currentSpeedX != 0)
        {
            if (m_currentSpeedX > 0)
            {
                m_currentSpeedX -= Time.deltaTime * m_rotationDamp;
            }
            else
            {
                m_currentSpeedX += Time.deltaTime * m_rotationDamp;
            }

            if ((m_currentSpeedX < m_speedClamp && m_currentSpeedX > 0) || (m_currentSpeedX > -m_speedClamp && m_currentSpeedX < 0))
            {
                m_currentSpeedX = 0;
            }

            m_currentSpeedX = Mathf.Clamp(m_currentSpeedX, -m_maxRotationSpeed, m_maxRotationSpeed);
        }

        //Rotate Weapon
        m_cameraRotation.RotateCompound(m_currentSpeedX, m_currentSpeed);
    }

    private void CheckMouseMovement()
    {
        if (Input.GetMouseButtonDown(0))
        {

			m_lastClickX = Input.mousePosition.x;
			m_lastClickY = Input.mousePosition.y;
        }

        if (Input.GetMouseButton(0))
        {
            // Distance is measured from the press point, but direction from the previous frame's
            // position.
            m_mouseDelta = Mathf.Abs(m_lastClickX -  Input.mousePosition.x);

			if(m_mouseDelta > m_deltaForX)
            {
                if (m_lastMouseX > Input.mousePosition.x)
                {
                    // Each frame the pointer moves left, speed drops by m_rotationSpeed per second
                    // of frame time, and moving right raises it. A frame with no movement adds
                    // nothing. Vertical drags drive m_currentSpeedX the same way.
                    m_currentSpeed -= Time.deltaTime * m_rotationSpeed;
                }
                
                if (m_lastMouseX < Input.mousePosition.x)
                {
                    m_currentSpeed += Time.deltaTime * m_rotationSpeed;
                }
            }

            m_mouseDeltaY = Mathf.Abs(m_lastClickY - Input.mousePosition.y);

			if (m_mouseDeltaY > m_deltaForY)
            {
                if (m_lastMouseY > Input.mousePosition.y)
                {
                    m_currentSpeedX -= Time.deltaTime * m_rotationSpeed;
                }
                
                if (m_lastMouseY < Input.mousePosition.y)
                {
                    m_currentSpeedX += Time.deltaTime * m_rotationSpeed;
                }
            }
        }
    }
    #endregion
    
}
