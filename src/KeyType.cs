/*
 * Input actions, from movement keys to the vote-kick answers. None comes last, so its value, 28,
 * equals the number of real actions.
 */
using System;

public enum KeyType
{
	Forward,
	Backward,
	Left,
	Right,
	Jump,
	Crouch,
	Sprint,
	GetPrimaryWeapon,
	GetSecondaryWeapon,
	Grenade,
	Melee,
	QuickChangeWeapon,
	Suicide,
	Aim,
	Shoot,
	Action,
	Scores,
	Reload,
	Return,
	ChatTeam,
	ChatAll,
	Escape,
	WeaponSecondFunction,
	Menu,
	SpaceBar,
	ToggleFullscreen,
	VoteKickYes,
	VoteKickNo,
	None
}
