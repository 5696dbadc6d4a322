/*
 * Declares the spell kinds, with None fixed at zero.
 */
using UnityEngine;

public enum SpellKind { 
	None = 0,
	/// <summary>
	/// Every other spell has an explicit value, numbered consecutively from 100 through 113.
	/// </summary>
	TimeFreeze = 100, Shuffle = 101, Joker = 102, Mega = 103, Killer = 104, AddMoves = 105,
	AddTime = 106, StarEffect = 107, QuadKiller = 108, Rocket = 109, MeshMaster = 110, AirBalloon = 111, 
	Key = 112, CrossRocket = 113
}
