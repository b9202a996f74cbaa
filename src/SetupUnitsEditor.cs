using UnityEngine;
using UnityEditor;
using System;

[Serializable]
public class SetupUnitsEditor : MonoBehaviour{
	
	
	//=============================================================
}
