using UnityEngine;
using Branevia;

/// <summary>
/// Weapon effects factory.
/// </summary>
public class WeaponFXFactory : SingletonBehaviour<WeaponFXFactory> 
{
}
