/*
 * Deathmatch base that adds nothing to BaseGameMode; the annihilation, arena and free-for-all
 * modes extend it.
 */
using UnityEngine;

using Electrotank.Electroserver5.Api;
using com.branevia.ballistic.gameplay.spawn;

public class DeathMatchMode : BaseGameMode {

}
