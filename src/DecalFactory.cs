/*
 * Turns hits into decals by looking up a bullet decal by tag, or a random blood decal, from the
 * singletons and handing it to DecalSystem. The private constructor means instances can only be
 * created inside the class.
 */
using UnityEngine;

public class DecalFactory
{
    private DecalFactory()
    {
    }

    public void CreateBulletDecalFromTag( Vector3 p_point, Vector3 p_normal, string p_tag, Transform p_hitTransform, float p_size )
    {
        DecalInfo _info = SingletonBehaviour<BulletDecals>.Instance.FindDecalFromTag( p_tag );

        if( _info != null )
        {
            // Size is written onto the shared DecalInfo from the list, so it stays set for later
            // uses of that entry.
            _info.Size = new Vector2( p_size, p_size );
            DecalSystem.Create( p_point, p_normal, _info, p_hitTransform );
        }
    }

    public void CreateBloodDecal(Vector3 p_point, Vector3 p_normal, Transform p_hitTransform)
    {
        DecalInfo _info = SingletonBehaviour<BloodDecals>.Instance.GetBloodDecal();

        if (_info != null)
        {
            DecalSystem.Create(p_point, p_normal, _info, p_hitTransform, false);
        }
    }
}
