/*
 * Actions on a field; unlike eWindow, castle and village are separate, so values from buildTown on
 * differ.
 */
using UnityEngine;

[System.Serializable]
public enum eAct
{
	captureField,	// 0
	defendField,	// 1
	breakAlliance,	// 2
	attackField,	// 3
	startAlliance,	// 4
	searchMinerals,	// 5
	buildMine,		// 6
	cutForest,		// 7
	buildCastle,	// 8
	buildVillage,	// 9
	buildTown,		// 10
	buildCapitol,	// 11
	destroyCastle,	// 12
}
