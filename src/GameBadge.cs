/// <summary>
/// Badge identifiers: three tiers, 0 to 2, for each weapon class, followed by single badges such as
/// KillAssist, Marksman and the mode badges. Values run in declaration order, so
/// SniperRifleEfficiency0 is 9 and KillAssist is 27.
/// </summary>
public enum GameBadge
{
	AssaultRifleEfficiency0,
	AssaultRifleEfficiency1,
	AssaultRifleEfficiency2,
	SubMachinegunEfficiency0,
	SubMachinegunEfficiency1,
	SubMachinegunEfficiency2,
	MachinegunEfficiency0,
	MachinegunEfficiency1,
	MachinegunEfficiency2,
	SniperRifleEfficiency0,
	SniperRifleEfficiency1,
	SniperRifleEfficiency2,
	ShotgunEfficiency0,
	ShotgunEfficiency1,
	ShotgunEfficiency2,
	GrenadeLauncher0,
	GrenadeLauncher1,
	GrenadeLauncher2,
	HandgunEfficiency0,
	HandgunEfficiency1,
	HandgunEfficiency2,
	MeleeEficiency0,
	MeleeEficiency1,
	MeleeEficiency2,
	ExplosiveEfficiency0,
	ExplosiveEfficiency1,
	ExplosiveEfficiency2,
	KillAssist,
	Marksman,
	AcePin,
	Avenger,
	Savior,
	CapturePoint,
	Deathmatch,
	Escort,
	Sabotage
}
