/*
 * Serializable axis-aligned bounds for a map. Min and Max read and write the per-axis fields as
 * vectors. GrenadeMaxY is kept separately and is part of neither vector.
 */
using UnityEngine;

[System.Serializable]
public class MapBounds
{
	public float MinX;
	public float MaxX;
	public float MinY;
	public float MaxY;
	public float MinZ;
	public float MaxZ;
	public float GrenadeMaxY;

	public Vector3 Min
	{
		get { return new Vector3(this.MinX, this.MinY, this.MinZ); }
		set
		{
			this.MinX = value.x;
			this.MinY = value.y;
			this.MinZ = value.z;
		}
	}

	public Vector3 Max
	{
		get { return new Vector3(this.MaxX, this.MaxY, this.MaxZ); }
		set
		{
			this.MaxX = value.x;
			this.MaxY = value.y;
			this.MaxZ = value.z;
		}
	}
}
