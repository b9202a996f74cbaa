/*
 * Gives every Unit among this object's children and grandchildren one party, and gives each one
 * the matching shared material. Awake calls SetParty. SetParty first runs Init, which loads the
 * static material table once for all instances.
 */
using UnityEngine;
using System;

[Serializable]
public class SetupUnits : MonoBehaviour{
	public eParty setParty=eParty.enemy;
	[NonSerialized]
	public static Material[] mat;
	
	
	
	//=============================================================
	public virtual void Awake(){ 
		
		SetParty();
	}
	//=============================================================
	public virtual void Init(){ 
		// The table is static, so only the first call loads it and later instances reuse it.
		if(mat!=null) return;
		
		// The order matters because SetParty indexes this array by the integer value of the party
		// enum.
		mat = new Material[5];
		mat[0] = Resources.Load("Party/hexPlayer") as Material;
		mat[1] = Resources.Load("Party/hexEnemy") as Material;
		mat[2] = Resources.Load("Party/hexNeutral") as Material;
		mat[3] = Resources.Load("Party/hexFriend") as Material;
		mat[4] = Resources.Load("Party/hexRage") as Material;
	}
	//=============================================================
	public virtual void SetParty(){ 
		Init();
		foreach(Transform t in transform){
			// Children without a Unit are searched one level deeper. Descendants below that level
			// are not reached.
			if(t.GetComponent(typeof(Unit))){
				(t.GetComponent(typeof(Unit)) as Unit).party=setParty;
				t.renderer.material=mat[(int)setParty];
			} else {
				foreach(Transform t2 in t){
					if(t2.GetComponent(typeof(Unit))){
						(t2.GetComponent(typeof(Unit)) as Unit).party=setParty;
						t2.renderer.material=mat[(int)setParty];
					}
				}
			}
		}
	}
}
