using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trail mesh built from two crossed quads along local forward, ending at the first hit or
/// MaxDistance.
/// </summary>
[ExecuteInEditMode]
public class SmokeTrail : MonoBehaviour
{	
	public Material		TrailMaterial;
	
	public float		TrailWidth = 0.05f;
	public float		ShowDuration = 0.3f;
	public float		FadeDuration = 0.5f;
	public float		MaxDistance = 10f;

	public float		OpacityVariation;
	public float		WidthVariation;
	public float		ShowDurationVariation;
	public float		FadeDurationVariation;

	public LayerMask	CollisionLayers;
	
	// runtime variables
	private MeshFilter 		m_mesh;
	private MeshRenderer 	m_renderer;
	private Mesh			m_generatedMesh;

	void Awake()
	{
		m_mesh = GetComponent<MeshFilter>();
		if (m_mesh == null)
		{
			m_mesh = gameObject.AddComponent<MeshFilter>();
		}

		m_renderer = GetComponent<MeshRenderer>();
		if (m_renderer == null)
		{
			m_renderer = gameObject.AddComponent<MeshRenderer>();
		}
	}

	void Start()
	{
		if (Application.isPlaying)
		{
			// The lifetime uses the values at Start, after SetParametersForWeapon has changed them
			// in the same frame.
			Destroy(gameObject, ShowDuration + FadeDuration);
		}
	}

	// lerps between an upper and lower boundary using the fire rate and damage per shot as a t-value
	public void SetParametersForWeapon(
		ShootData p_shootData,
		AimData p_aimData)
	{
		// set
		float
			alpha0 = TrailMaterial.color.a - 0.5f * OpacityVariation,	// lower boundary opacity
			alpha1 = TrailMaterial.color.a + 0.5f * OpacityVariation,	// upper boundary opacity
			width0 = TrailWidth - 0.5f * WidthVariation,				// lower boundary width
			width1 = TrailWidth + 0.5f * WidthVariation, 				// upper boundary width
			show0 = ShowDuration - 0.5f * ShowDurationVariation,		// show duration lower
			show1 = ShowDuration + 0.5f * ShowDurationVariation,		// show duration upper
			fade0 = FadeDuration - 0.5f * FadeDurationVariation,		// hide duration lower
			fade1 = FadeDuration + 0.5f * FadeDurationVariation;		// hide duration upper

		// find lerp t-values with fire rate and damage
		float
			alphaT = Mathf.InverseLerp(0.07f, 0.7f, p_shootData.fireRate), // derived from fire rate
			widthT = Mathf.InverseLerp(0.4f, 1f, p_shootData.damagePerShot);	// derived from damage per shot

		// lerp
		float
			alpha = Mathf.Lerp(alpha0, alpha1, alphaT);
		// These overwrite the public fields, so calling this twice on one trail compounds the
		// change.
		TrailWidth	= Mathf.Lerp(width0, width1, widthT);
		ShowDuration = Mathf.Lerp(show0, show1, widthT);
		FadeDuration = Mathf.Lerp(fade0, fade1, widthT);

		// update mesh using new values
		UpdateMesh(alpha);
	}
	
	private void UpdateMesh(float p_alpha)
	{
		// calculate orientation
		Vector3 a = transform.position;
		Vector3 b = Vector3.right;
		Vector3 c = Vector3.up;
		Vector3 d = Vector3.forward;

		// calculate distance
		RaycastHit hitInfo;
		float distance = MaxDistance; // this is a world space coordinate

		// The ray has no length limit, but the result is capped at MaxDistance.
		if (Physics.Raycast(a, transform.forward, out hitInfo, 9999f, (int)CollisionLayers ))
		{
			distance = Mathf.Min(distance, hitInfo.distance);
		}

		// calculate vertices
		float halfWidth = 0.5f * TrailWidth;

		List<Vector3> vertices				= new List<Vector3>();
		List<Color> colors					= new List<Color>();
		List<Vector2> uvs					= new List<Vector2>();
		List<Vector2> uv2s					= new List<Vector2>();
		List<int> triangles					= new List<int>();

		// first bounding orientation
		// right facing
		uvs.Add(new Vector2(1, 1)); vertices.Add(+halfWidth * b);					// 0 (right, top)
		uvs.Add(new Vector2(1, 0)); vertices.Add(-halfWidth * b);					// 1 (right, bottom)
		uvs.Add(new Vector2(0, 0)); vertices.Add(-halfWidth * b + distance * d);	// 2 (left, bottom)
		uvs.Add(new Vector2(0, 1)); vertices.Add(+halfWidth * b + distance * d);	// 3 (left, top)
		triangles.Add(0); triangles.Add(1); triangles.Add(2);
		triangles.Add(0); triangles.Add(2); triangles.Add(3);

		// second bounding orientation
		// up facing
		uvs.Add(new Vector2(1, 1)); vertices.Add(+halfWidth * c);					// 4 (right, top)
		uvs.Add(new Vector2(1, 0)); vertices.Add(-halfWidth * c);					// 5 (right, bottom)
		uvs.Add(new Vector2(0, 0)); vertices.Add(-halfWidth * c + distance * d);	// 6 (left, bottom)
		uvs.Add(new Vector2(0, 1)); vertices.Add(+halfWidth * c + distance * d);	// 7 (left, top)
		triangles.Add(4); triangles.Add(5); triangles.Add(6);
		triangles.Add(4); triangles.Add(6); triangles.Add(7);

		// A random phase so that trails next to each other do not tile in step.
		float start = Random.value;

		// set colors
		for (int i = 0; i < vertices.Count; i++)
		{
			Color color = Color.black;
			color.r = uvs[i].x;							// alpha (local)
			color.g = uvs[i].y;							// vertical (local)
			color.a = p_alpha;						// main alpha
			colors.Add(color);

			// tiled, two radians per unit times offset
			Vector2 uv = uvs[i];
			// The U coordinate repeats once per 8 trail widths. For example, 0.05 wide and 10 long
			// gives 25 repeats.
			uv.x = uv.x * distance / (8 * TrailWidth) + start;

			uv2s.Add(uv);

			uv = uvs[i];
			// UV0 carries the absolute end time and 1/fade for the shader. A FadeDuration of 0
			// gives infinity here.
			uv.x = Time.timeSinceLevelLoad + ShowDuration + FadeDuration;
			uv.y = 1 / FadeDuration;
			uvs[i] = uv;
		}

		// generate mesh from lists
		Mesh meshNew = new Mesh();
		meshNew.name = "Generated mesh for " + transform.name;
		meshNew.vertices = vertices.ToArray();
		meshNew.colors = colors.ToArray();
		meshNew.uv = uvs.ToArray();
		meshNew.uv2 = uv2s.ToArray();
		meshNew.triangles = triangles.ToArray();

		// A new Mesh is made on every call and the previous generated one is destroyed.
		DestroyGeneratedMesh();
		m_generatedMesh = meshNew;
		m_mesh.mesh = meshNew;
	}

	void OnDestroy()
	{
		DestroyGeneratedMesh();
	}

	private void DestroyGeneratedMesh()
	{
		if (m_generatedMesh == null)
		{
			return;
		}
		if (Application.isPlaying)
		{
			Destroy(m_generatedMesh);
		}
		else
		{
			DestroyImmediate(m_generatedMesh);
		}
		m_generatedMesh = null;
	}

	void Update()
	{
	}
}
