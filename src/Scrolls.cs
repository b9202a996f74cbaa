/*
 * Keeps a count per eScroll in an array with at most one entry per id. AddScroll adds to an
 * existing entry or appends a new one, and raises the player's change counter unless the change
 * comes from a save. GetSave writes only positive counts as objects with the enum name under "e"
 * and the amount under "v". LoadSave reads them back and skips names not in eScroll.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ScrollData
{
	public eScroll id;
	public int amount = 0;
	
	public virtual void CloneFrom(ScrollData sd)
	{
		this.id = sd.id;
		this.amount = sd.amount;
	}
}

[System.Serializable]
public class Scrolls
{
	protected ScrollData[] aSD;
	
	public Scrolls ()
	{
		this.aSD = new ScrollData[0];
	}
	
	public virtual int GetScrollAmount (eScroll id)
	{
		foreach (ScrollData sd in this.aSD) {
			if (sd.id == id)
				return sd.amount;
		}
		
		return 0;
	}
	
	public virtual void PrintDebug ()
	{
	}
	
	public virtual void AddScroll (eScroll id, int val)
	{
		AddScroll (id, val, false);
	}
	
	public virtual void AddScroll (eScroll id, int val, bool fromSave)
	{
		foreach (ScrollData sd in this.aSD) {
			if (sd.id == id) {
				sd.amount += val;
				if (!fromSave) Player.RaiseChangesCounter ();
				PrintDebug ();
				return;
			}
		}
		
		// The array grows by one entry per new id, keeping ids in the order they were first added.
		ScrollData[] aTemp = this.aSD;
		this.aSD = new ScrollData[aTemp.Length + 1];
		
		int i;
		for (i = 0; i < aTemp.Length; i++) {
			this.aSD [i] = aTemp [i];
		}
		
		this.aSD [i] = new ScrollData ();
		this.aSD [i].id = id;
		this.aSD [i].amount = val;
		if (!fromSave) Player.RaiseChangesCounter ();
		PrintDebug ();
	}
	
	/// <summary>
	/// Returns false when the id is missing or its count is not above zero; the count is never
	/// taken below zero here.
	/// </summary>
	public virtual bool RemoveOneScroll (eScroll id)
	{
		foreach (ScrollData sd in aSD) {
			if (sd.id == id && sd.amount > 0) {
				sd.amount -= 1;
				Player.RaiseChangesCounter ();
				return true;
			}
		}
		
		return false;
	}
	
	public virtual JSONObject GetSave ()
	{
		JSONObject jsonRoot = new JSONObject (JSONObject.Type.OBJECT);
		
		JSONObject jsonSDArrayRoot = new JSONObject (JSONObject.Type.ARRAY);
		for (int i = 0; i<aSD.Length; i++)
		if (aSD [i].amount > 0) {
			JSONObject jsonSD = new JSONObject (JSONObject.Type.OBJECT);
			jsonSD.AddField ("e", aSD [i].id.ToString ());
			jsonSD.AddField ("v", aSD [i].amount);
			jsonSDArrayRoot.Add (jsonSD);
		}
		
		jsonRoot.AddField ("aSD", jsonSDArrayRoot);
		return jsonRoot;
	}
	
	public virtual void LoadSave (JSONObject jsonSave)
	{
		if (!jsonSave)
			return;
		
		JSONObject jsonSDArrayRoot = jsonSave.GetField ("aSD");
		if (jsonSDArrayRoot && jsonSDArrayRoot.type == JSONObject.Type.ARRAY) {
			foreach (JSONObject jsonSD in jsonSDArrayRoot.list) {
				string e = null;
				int v = 0;
				
				jsonSD.GetField (ref e, "e");
				jsonSD.GetField (ref v, "v");
				
				// Saved entries are added with fromSave set, so loading does not raise the change
				// counter and repeated names add up.
				if (Enum.IsDefined (typeof(eScroll), e))
					AddScroll ((eScroll)Enum.Parse (typeof(eScroll), e), v, true);
			}
		}
	}
	
	public virtual ScrollData[] GetScrollsArray()
	{
		int count = 0;
		foreach (ScrollData sd in this.aSD) {
			if (ScrollsParam.Get (sd.id).IsAvailable ()) count++;
		}
		
		// Gives null instead of an empty array when no entry fits the current race.
		if (count < 1) return null;
		
		ScrollData[] res = new ScrollData[count];
		count = 0;
		foreach (ScrollData sd in this.aSD) {
			if (ScrollsParam.Get (sd.id).IsAvailable ()) {
				// Entries are copies, so changes by the caller do not touch this inventory.
				res[count] = new ScrollData();
				res[count].CloneFrom(sd);
				count++;
			}
		}
		
		return res;
	}
	
	public virtual void CopyScrollsFrom(Scrolls s)
	{
		if (s == null) return;
		ScrollData[] sda = s.GetScrollsArray();
		if ( sda != null) {
			// Amounts are added onto the existing counts, not written over them.
			foreach (ScrollData sd in sda)
				AddScroll (sd.id, sd.amount);
		}
	}
	
	// negative scrolls can only exist in missions, all saved scrolls has to be
	// non-negative, so in Scroll Mission UI this funciton is used
	// to maintain non-negativeness
	public virtual void RemoveNegativeScrolls()
	{
		if (this.aSD == null) return;
		
		foreach(ScrollData sd in this.aSD)
		{
			if (sd.amount < 0) sd.amount = 0;
		}
	}
}
