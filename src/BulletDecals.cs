/*
 * Maps a surface tag to a random bullet decal from the first DecalData entry whose tag matches.
 */
using System;
using UnityEngine;

public class BulletDecals : SingletonBehaviour<BulletDecals>
{
    public DecalData[] BulletDecalList;

    public DecalInfo FindDecalFromTag(string p_tag)
    {
        if( this.BulletDecalList == null )
            return null;

        DecalData _data = Array.Find<DecalData>( this.BulletDecalList, delegate(DecalData p_data)
        {
            // The enum name is lowercased but p_tag is not, so callers must pass a lowercase tag;
            // no match or an empty Info array yields null.
            return p_data.TagName.ToString().ToLower() == p_tag;
        } );

        if( _data == null || _data.Info.Length == 0 )
            return null;

        return _data.Info[ UnityEngine.Random.Range( 0, _data.Info.Length ) ];
    }
}
