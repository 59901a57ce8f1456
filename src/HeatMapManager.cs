/*
 * Test harness for heatmaps: it spawns marker objects for game events, captures a camera image,
 * recolors its brightness with a gradient, and shows the result on a quad in front of a camera.
 * Inspector flags polled in Update each run one step and reset themselves: GeneratePoints spawns
 * random OnDie markers through CreateHeatmapBit, TakeTestPicture captures Camera.main at frame
 * end, and DoProcessHeatmap recolors the latest capture and builds the render plane.
 * DoProcessHeatmap needs a capture taken first, since ProcessHeatmap reads m_latestRender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.branevia.ballistic.model.item.game.weapon;

public class HeatMapManager : MonoBehaviour
{
	// For testing purposes...
	public Gradient DefaultGradient;
	public int TestPointNumber;

	public bool GeneratePoints;
	public bool TakeTestPicture;
	public bool DoProcessHeatmap;

	public Renderer TestPlane;
	public Renderer TestPlane2;

	public GameObject ProjectionPlane;

	private Texture2D m_latestRender;
	private Texture2D m_latestProcessedHeatmap;

	/// <summary>
	/// Copied into m_definitions in Awake; two entries with the same Type make Dictionary.Add throw
	/// there.
	/// </summary>
	public List<HeatmapDefinition> HeatmapDefinitions;
	
	private Dictionary<InformationType, HeatmapDefinition> m_definitions;
	/// <summary>
	/// One parent transform per information type, created on first use to group that type's spawned
	/// bits.
	/// </summary>
	private Dictionary<InformationType, Transform> m_bitHolders;

	[System.Serializable]
	public class HeatmapDefinition
	{
		public InformationType Type;
		public HeatmapInfoBit InfoBitPrefab;
		public Gradient HeatmapColors;
	}

	public enum InformationType
	{
		None,
		OnDie
	}

	private void Awake()
	{
		m_definitions = new Dictionary<InformationType, HeatmapDefinition>();
		m_bitHolders = new Dictionary<InformationType, Transform>();
		for (int i = 0; i < HeatmapDefinitions.Count; i++)
		{
			m_definitions.Add(HeatmapDefinitions[i].Type, HeatmapDefinitions[i]);
		}
	}

	private void Update()
	{
		if (GeneratePoints)
		{
			GeneratePoints = false;
			GenerateDummyHeatMap();
		}
		
		if (TakeTestPicture)
		{
			TakeTestPicture = false;
			StartCoroutine(TakePictureDelayed());
		}

		if (DoProcessHeatmap)
		{
			DoProcessHeatmap = false;
			ProcessHeatmap();
			// If Camera.current is null here, CreateRenderPlane falls back to Camera.main.
			CreateRenderPlane(m_latestProcessedHeatmap, Camera.current);
		}
	}

	private IEnumerator TakePictureDelayed()
	{
		// Waiting for the end of the frame lets ReadPixels in TakePicture copy a finished frame.
		yield return new WaitForEndOfFrame();
		m_latestRender = TakePicture(Camera.main);
		yield return new WaitForEndOfFrame();
		TestPlane2.material.SetTexture("_MainTex", m_latestRender);
		yield return null;
	}

	private void ProcessHeatmap()
	{
		// Each output pixel takes the gradient color at the source pixel's grayscale, e.g. a
		// mid-gray of 0.5 maps to the gradient's midpoint color.
		Texture2D processedMap = new Texture2D(m_latestRender.width, m_latestRender.height, TextureFormat.ARGB32, false);

		for (int i = 0; i < m_latestRender.width; i++)
		{
			for (int j = 0; j < m_latestRender.height; j++)
			{
				processedMap.SetPixel(i, j, GetHeatmapColorFromAlpha(m_latestRender.GetPixel(i, j).grayscale, DefaultGradient));
			}
		}
		processedMap.Apply();

		TestPlane.material.SetTexture("_MainTex", processedMap);
		m_latestProcessedHeatmap = processedMap;
	}

	/// <summary>
	/// Unknown types log an error and spawn nothing. Only OnDie bits get Setup called; other
	/// defined types are spawned unconfigured.
	/// </summary>
	public void CreateHeatmapBit(InformationType p_type, Hashtable p_info)
	{
		if (!m_definitions.ContainsKey(p_type))
		{
			Debug.LogError("Heatmap bit not defined!");
			return;
		}

		Transform bitsParent;
		if (m_bitHolders.ContainsKey(p_type))
		{
			bitsParent = m_bitHolders[p_type];
		}
		else
		{
			GameObject go = new GameObject();
			bitsParent = go.transform;
			go.name = p_type.ToString() + "-bits";
			m_bitHolders.Add(p_type, go.transform);
		}

		// Clones the prefab's GameObject and parents it under the type's holder.
		GameObject newBit = (GameObject)GameObject.Instantiate(m_definitions[p_type].InfoBitPrefab.gameObject);
		newBit.transform.parent = bitsParent;
		
		switch (p_type)
		{
			case InformationType.OnDie:
				OnDieHeatmapBit hmb = newBit.GetComponent<OnDieHeatmapBit>();
				hmb.Setup(p_info);
				break;
		}
	}
	
	private void GenerateDummyHeatMap()
	{
		for (int i = 0; i < TestPointNumber; i++)
		{
			Vector3 point = Vector3.zero;
			// Random points lie on the y=0 plane within a 100 by 100 square starting at the
			// origin.
			point.x = UnityEngine.Random.Range(0f, 100f);
			point.z = UnityEngine.Random.Range(0f, 100f);
		
			Hashtable data = new Hashtable();
			data.Add("v", point);
			CreateHeatmapBit(InformationType.OnDie, data);
		}
	}

	/// <summary>
	/// Renders the camera, then reads its full pixel size from the active render target, which is
	/// the screen when no RenderTexture is active, into a new texture owned by the caller.
	/// </summary>
	public Texture2D TakePicture(Camera p_cam)
	{
		int captureWidth = (int)p_cam.pixelWidth;
		int captureHeight = (int)p_cam.pixelHeight;

		p_cam.Render();

		Texture2D image = new Texture2D(captureWidth, captureHeight, TextureFormat.ARGB32, false);

		image.ReadPixels(new Rect(0, 0, captureWidth, captureHeight), 0, 0);
		image.Apply();
		return image;
	}

	public static Color GetHeatmapColorFromAlpha(float p_alpha, Gradient p_grad)
	{
		return p_grad.Evaluate(p_alpha);
	}
		
	public void CreateRenderPlane(Texture2D map, Camera cam)
	{
		if(cam == null)
		{
			if(Camera.main == null)
			{
				Debug.LogWarning("No camera found.  Plane not created.");
				return;
			}
			cam = Camera.main;
		}
		
		// Two triangles over four corners: vertices 0 and 1 are the bottom screen corners, 2 and 3
		// the top, matching the UVs so the texture spans the view once.
		int[] planeTris = new int[] { 2, 1, 0, 2, 3, 1 };
		
		Mesh planeMesh = new Mesh();
		
		Vector3[] planeVerts = new Vector3[4];
		
		// Corners are the screen corners projected onto the near clip plane, so in world space the
		// quad exactly covers the camera's view.
		planeVerts[0] = cam.ScreenToWorldPoint(new Vector3(0, 0, cam.nearClipPlane));
		planeVerts[1] = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, 0, cam.nearClipPlane));
		planeVerts[2] = cam.ScreenToWorldPoint(new Vector3(0, cam.pixelHeight, cam.nearClipPlane));
		planeVerts[3] = cam.ScreenToWorldPoint(new Vector3(cam.pixelWidth, cam.pixelHeight, cam.nearClipPlane));
		
		Vector2[] uvs = new Vector2[4];
		
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(1, 0);
		uvs[2] = new Vector2(0, 1);
		uvs[3] = new Vector2(1, 1);
		
		planeMesh.vertices = planeVerts;
		planeMesh.triangles = planeTris;
		planeMesh.uv = uvs;
		planeMesh.RecalculateNormals();
		planeMesh.Optimize();
		
		if(ProjectionPlane == null)
		{
			ProjectionPlane = new GameObject();
			ProjectionPlane.AddComponent<MeshFilter>();
			ProjectionPlane.AddComponent<MeshRenderer>();
		}
		else
		{
			// Reusing the plane destroys its old mesh and, when it differs from the new map, its
			// old texture before replacing them.
			DestroyImmediate(ProjectionPlane.GetComponent<MeshFilter>().sharedMesh);
			if (ProjectionPlane.GetComponent<MeshRenderer>().sharedMaterial.mainTexture != map)
				DestroyImmediate(ProjectionPlane.GetComponent<MeshRenderer>().sharedMaterial.mainTexture);
		}
		
		ProjectionPlane.GetComponent<MeshFilter>().sharedMesh = planeMesh;
		
		// Create the new material and assign the texture that was passed in.  This is our render!
		MeshRenderer renderer = ProjectionPlane.GetComponent<MeshRenderer>();
		// This is TestPlane's own material instance, so after assignment the plane and TestPlane
		// share it and a texture change shows on both.
		Material planeMat = TestPlane.material;
		planeMat.mainTexture = map;
		renderer.sharedMaterial = planeMat;

		ProjectionPlane.name = "Heatmap Render Plane";
		
		ProjectionPlane.transform.position = new Vector3(0f, 0f, 0f);
		// After resetting to the world origin the object moves one unit along the camera's forward
		// axis; since the vertices are in world space, this offsets the quad by that unit from the
		// near plane.
		ProjectionPlane.transform.Translate(Vector3.forward, cam.transform);
	}
	
	[System.Serializable]
	public class LevelDefinition
	{
		public GameMap Map;
		public List<FloorDefinition> Floors;
		public Vector3 Origin;
	}
	
	[System.Serializable]
	public class FloorDefinition
	{
		private float Height;
		private Transform Floorplan;
	}
}
