/*
 * Layers a procedural shake on top of the transform's resting local pose. DoShake picks a
 * ShakeInfo by type and weapon category, sets new random target phases and starts a coroutine.
 * Each frame until the modulation curve's last key plus 0.1 s, that coroutine adds curve-scaled
 * impact to every axis's CurrentStrength and raises the shared frequency. Update turns these sums
 * into sine offsets and then zeroes them, so running effects rebuild them each frame and
 * overlapping shakes add up. While no effect runs, Update snaps the transform back to rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	[System.Serializable]
	public class ShakeAxis
	{
		public float Amplitude;

		[HideInInspector]
		public float Phase;

		[HideInInspector]
		public float TargetPhase;

		[HideInInspector]
		public float CurrentStrength;
	}

	public enum ShakeType
	{
		None,
		Bullet,
		Grenade,
		Falling
	}

	[System.Serializable]
	public class ShakeInfo
	{
		public ShakeType Type;

		public List<com.branevia.ballistic.model.item.game.weapon.WeaponCategory> Categories;

		public float Frequency;

		public AnimationCurve ModulationCurve;

		public float VerticalMultiplier;

		public float HorizontalMultiplier;

		public float RotationVerticalMultiplier;

		public float RotationHorizontalMultiplier;

		public float RotationRollMultiplier;
	}

	/// <summary>
	/// Only the first CameraShake to wake sets this, and the static entry points require it to be
	/// set.
	/// </summary>
	public static CameraShake Instance;

	public float PhaseDamping = 10f;

	public float AimingMultiplier = 0.5f;

	public AnimationCurve MaxStrengthFactor;

	public ShakeAxis Horizontal;

	public ShakeAxis Vertical;

	public ShakeAxis RotationHorizontal;

	public ShakeAxis RotationVertical;

	public ShakeAxis RotationRoll;

	/// <summary>
	/// Grouped by Type in CreateInfoDictionary. A type with no entry makes the lookup in
	/// DoShake_internal throw KeyNotFoundException.
	/// </summary>
	public List<ShakeInfo> DefaultShakes;

	public AnimationCurve GrenadeCurve;

	public bool DoTest;

	public ShakeType TestType;

	public com.branevia.ballistic.model.item.game.weapon.WeaponCategory TestCategory;

	public float TestImpact;

	/// <summary>
	/// Counts running effect coroutines; Update uses zero to mean rest.
	/// </summary>
	private static int m_currentEffects;

	private static float m_frequency;

	private Vector3 m_restingPosition;

	private Vector3 m_restingAngles;

	private Dictionary<ShakeType, List<ShakeInfo>> m_shakeInfos;

	/// <summary>
	/// Only Bullet shakes are capped, by MaxStrengthFactor at the impact value; any other type
	/// removes the cap. Because this is one field, the latest shake sets the cap for all running
	/// effects.
	/// </summary>
	private float m_maxStrength;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		m_restingPosition = base.transform.localPosition;
		m_restingAngles = base.transform.localRotation.eulerAngles;
		CreateInfoDictionary();
	}

	private void CreateInfoDictionary()
	{
		m_shakeInfos = new Dictionary<ShakeType, List<ShakeInfo>>();
		foreach (ShakeInfo defaultShake in DefaultShakes)
		{
			if (!m_shakeInfos.ContainsKey(defaultShake.Type))
			{
				m_shakeInfos.Add(defaultShake.Type, new List<ShakeInfo>());
			}
			m_shakeInfos[defaultShake.Type].Add(defaultShake);
		}
	}

	public static void DoGrenadeShake(float p_distance)
	{
		// Distance is mapped to impact through GrenadeCurve, and the AssaultRifle category is used
		// when matching entries.
		float num = Instance.GrenadeCurve.Evaluate(p_distance);
		DoShake(ShakeType.Grenade, num, com.branevia.ballistic.model.item.game.weapon.WeaponCategory.AssaultRifle);
	}

	public static void DoShake(ShakeType p_type, float p_impact, com.branevia.ballistic.model.item.game.weapon.WeaponCategory p_category = com.branevia.ballistic.model.item.game.weapon.WeaponCategory.None)
	{
		Instance.DoShake_internal(p_type, p_impact, p_category);
	}

	private void DoShake_internal(ShakeType p_type, float p_impact, com.branevia.ballistic.model.item.game.weapon.WeaponCategory p_category = com.branevia.ballistic.model.item.game.weapon.WeaponCategory.None)
	{
		// New target phases in 0..π each shake; EvaluateShakeAxis eases the current phase toward
		// them.
		Horizontal.TargetPhase = Random.Range(0f, Mathf.PI);
		Vertical.TargetPhase = Random.Range(0f, Mathf.PI);
		RotationHorizontal.TargetPhase = Random.Range(0f, Mathf.PI);
		RotationVertical.TargetPhase = Random.Range(0f, Mathf.PI);
		RotationRoll.TargetPhase = Random.Range(0f, Mathf.PI);
		if (p_type == ShakeType.Bullet)
		{
			m_maxStrength = MaxStrengthFactor.Evaluate(p_impact);
		}
		else
		{
			m_maxStrength = float.PositiveInfinity;
		}
		// Takes the first entry that lists the category, else the first entry with no categories
		// as a generic fallback. Example: a Bullet shake for a category no entry lists uses the
		// uncategorized Bullet entry.
		ShakeInfo shakeInfo = null;
		List<ShakeInfo> list = m_shakeInfos[p_type];
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].Categories.Contains(p_category))
			{
				shakeInfo = list[i];
				break;
			}
		}
		if (shakeInfo == null)
		{
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].Categories == null || list[j].Categories.Count == 0)
				{
					shakeInfo = list[j];
					break;
				}
			}
		}
		if (shakeInfo == null)
		{
			Debug.LogWarning("[CameraShake::DoShake] shake is null");
		}
		else
		{
			StartCoroutine(DoEffectRoutine(shakeInfo, p_impact));
		}
	}

	private IEnumerator DoEffectRoutine(ShakeInfo p_info, float p_impact)
	{
		// Runs 0.1 s past the curve's last key, so it lasts for the whole curve.
		float totalTime = p_info.ModulationCurve.keys[p_info.ModulationCurve.keys.Length - 1].time;
		float time = 0f;
		m_currentEffects++;
		while (time < totalTime + 0.1f)
		{
			float curveEvaluation = p_info.ModulationCurve.Evaluate(time);
			Horizontal.CurrentStrength += p_info.HorizontalMultiplier * curveEvaluation * p_impact;
			Vertical.CurrentStrength += p_info.VerticalMultiplier * curveEvaluation * p_impact;
			RotationHorizontal.CurrentStrength += p_info.RotationHorizontalMultiplier * curveEvaluation * p_impact;
			RotationVertical.CurrentStrength += p_info.RotationVerticalMultiplier * curveEvaluation * p_impact;
			RotationRoll.CurrentStrength += p_info.RotationRollMultiplier * curveEvaluation * p_impact;
			m_frequency = Mathf.Max(m_frequency, p_info.Frequency);
			time += Time.deltaTime;
			yield return null;
		}
		m_currentEffects--;
	}

	/// <summary>
	/// Clamps strength to ±m_maxStrength keeping its sign, scales it by AimingMultiplier while
	/// aiming, and returns a sine whose frequency is in cycles per second. Example: strength 3 with
	/// a cap of 2 gives 2, or 1 while aiming at 0.5.
	/// </summary>
	private float EvaluateShakeAxis(ShakeAxis p_axis, float p_multiplier = 1f)
	{
		p_axis.Phase = Mathf.Lerp(p_axis.Phase, p_axis.TargetPhase, PhaseDamping * Time.deltaTime);
		float num = p_axis.CurrentStrength;
		if (Mathf.Abs(num) > m_maxStrength)
		{
			num = Mathf.Sign(num) * m_maxStrength;
		}
		if (LocalCharacter.Instance.state.GetState(PlayerState.State.IsAiming))
		{
			num *= AimingMultiplier;
		}
		// Strength is applied once here; p_multiplier scales the result further.
		return num * p_axis.Amplitude * Mathf.Sin(p_axis.Phase + Time.time * m_frequency * 2f * Mathf.PI) * p_multiplier;
	}

	private void Update()
	{
		if (m_currentEffects == 0)
		{
			base.transform.localPosition = m_restingPosition;
			base.transform.localRotation = Quaternion.Euler(m_restingAngles);
			return;
		}
		// Horizontal shake moves along local z and Vertical along y; rotation axes map horizontal
		// to yaw (y), vertical to z and roll to x.
		Vector3 localPosition = m_restingPosition;
		localPosition.z += EvaluateShakeAxis(Horizontal);
		localPosition.y += EvaluateShakeAxis(Vertical);
		base.transform.localPosition = localPosition;
		Vector3 localRotation = m_restingAngles;
		localRotation.y += EvaluateShakeAxis(RotationHorizontal);
		localRotation.z += EvaluateShakeAxis(RotationVertical);
		localRotation.x += EvaluateShakeAxis(RotationRoll);
		base.transform.localRotation = Quaternion.Euler(localRotation);
		// Cleared after use so next frame's sums start from zero.
		Horizontal.CurrentStrength = 0f;
		Vertical.CurrentStrength = 0f;
		RotationHorizontal.CurrentStrength = 0f;
		RotationVertical.CurrentStrength = 0f;
		RotationRoll.CurrentStrength = 0f;
		m_frequency = 0f;
	}
}
