/*
 * Picks a random blood decal from an inspector-set list, returning null when no list is assigned.
 */
using UnityEngine;
using System;


public class BloodDecals : SingletonBehaviour<BloodDecals>
{
    
    public DecalInfo[] BloodDecalList;

    public DecalInfo GetBloodDecal()
    {
        if( this.BloodDecalList == null )
            return null;

        return this.BloodDecalList[ UnityEngine.Random.Range( 0, this.BloodDecalList.Length ) ];
    }
}
