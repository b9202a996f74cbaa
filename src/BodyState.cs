/*
 * Body states; beforeAttack is declared last, so its value is five.
 */
using UnityEngine;

[System.Serializable]
public enum BodyState
{
	idle,
	move,
	attack,
	afterAttack,
	dead,
	beforeAttack,
}
