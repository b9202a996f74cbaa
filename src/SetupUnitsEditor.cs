using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;

[Serializable]
public class SetupUnitsEditor : MonoBehaviour{
	
	
	//=============================================================
}
