/*
 * Keeps a static registry of every unit and answers the game's queries about them: which units
 * stand where, belong to which party, are in range or can be seen. Register puts a unit in the
 * first empty slot and grows the array 8 slots at a time. Every query scans the whole array and
 * skips null or destroyed entries. Many queries first rewrite the query point's z as -x-y, so it
 * has the x+y+z=0 form before Map.Distance or a subtraction compares it with unit positions. Awake
 * clears the registry, so units must register after it runs. Update pushes the bodies display
 * setting to all units when that setting changes.
 */
using UnityEngine;

public class UnitManager : MonoBehaviour 
{
 /// <summary>
 /// Shared by all instances; its slots may be null, either unused or left empty after growth.
 /// </summary>
 public static Unit[] units;
 /// <summary>
 /// Cached copy of the bodies setting. It starts true, so if the setting is false, the first Update
 /// pushes it to the units.
 /// </summary>
 bool lastBodies = true;
 
 public void Awake () 
 {
   units = null;
 }
 
 public static void Register(Unit u)
 {
	// The array is created lazily with 8 slots on the first registration.
	if(units==null)  units = new Unit[8];  
	for(int i=0; i<units.Length; i++)
	 if(units[i]==null)
	 {
	   units[i] = u;
	   return;
	 }
	 
 
   // No free slot was found, so the array grows by 8. For example, with 8 full slots a 16-slot
   // array is made, old entries are copied to 0..7, and u goes into slot 8.
   var old = units;
   units = new Unit[old.Length+8];
   
   var j = 0;
   for(j=0; j<old.Length; j++) units[j] = old[j];
      
   units[j] = u;       
 }  
 
 public static Unit[] GetAllUnits()
 {
  return units;
 }
 
 public static Unit GetUnitAt(Vector3 pos)
 {
   if(units==null) return null;
   
   // Only units that are obstacles and lie within a squared distance below 1 of the point count as
   // standing there.
   pos.z = -pos.x - pos.y;
   
   for(var i=0; i<units.Length; i++)
     if(units[i]) 
       if(Vector3.SqrMagnitude(units[i].pos-pos)<1) 
	     if(units[i].IsObstacle()) return units[i];

   return null;
 }
 
 public static void UpdateVisibility()
 {
   for(var i=0; i<units.Length; i++)
   if(units[i] && units[i].IsAlive())
   {
     // Player, friend and rage units are always shown. Parties not named here keep their current
     // visibility.
     if(units[i].party==eParty.player || units[i].party==eParty.friend || units[i].party==eParty.rage) units[i].SetVisible(true);

     if(units[i].party==eParty.enemy)
     {
      // An enemy is hidden unless a living player or friend unit is within distance 8. The first
      // such unit is enough, so the inner loop breaks.
      units[i].SetVisible(false);
      
      for(var j=0; j<units.Length; j++)
       if(units[j] && units[j].IsAlive())
        if(units[j].party==eParty.player || units[j].party==eParty.friend)
         if(Map.Distance(units[i].pos, units[j].pos)<8)
         {
           units[i].SetVisible(true);
           break;
         }
     }     
   }
 }
 
 public static void ExtendViewRange(eParty p)
 {
   for(var i=0; i<units.Length; i++)
    if(units[i] && units[i].IsAlive() && units[i].party==p) units[i].SetViewRange(99);
 }
 
 public static void ExtendViewRangeExceptID(eParty p, int ignoreID)
 {
   for(var i=0; i<units.Length; i++)
    if(units[i] && units[i].IsAlive() && units[i].party==p && units[i].missionID!=ignoreID) units[i].SetViewRange(99);
 }
      
 public static Unit GetUnitByID(int id)
 {
   for(var i=0; i<units.Length; i++)
    if(units[i] && units[i].IsAlive() && units[i].missionID==id) return units[i];
 
   return null;   
 }
 
 public static void ChangeParty(eParty pFrom, eParty pTo)
 {
   for(var i=0; i<units.Length; i++)
    if(units[i] && units[i].IsAlive() && units[i].party==pFrom) units[i].SetParty(pTo);
    // The camera boundaries are updated once, after all matching units have switched party.
    CameraMove.UpdateBoundaries();
 }
 
 public static bool IsEnemyArmedUnitAround(Vector3 pos, eParty party)
 {
   // When the control option is off, no unit controls the fields around it.
   if(!MUI_data.Get(eCheck.control)) return false;
 
   pos.z = -pos.x - pos.y;
   
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle() && units[i].gameObject.activeSelf)
         if(units[i].ControlFieldsAround())
          if(Party.AreEnemies((int)party, (int)units[i].party))
      	   if(Map.Distance(pos, units[i].pos)<2) return true;

   return false;
 }
 
 /// <summary>
 /// Both range ends are inclusive. The enemy flag picks either enemies of the party or members of
 /// that party, since &amp;&amp; binds tighter than ||. The result is null, not an empty array,
 /// when nothing matches.
 /// </summary>
 public static Unit[] GetUnitsInRange(Vector3 pos, int rangeMin, int range, eParty party, bool visibleOnly, bool enemy)
 {
   pos.z = -pos.x - pos.y;
  
   // Scratch array sized for the worst case; it is trimmed to count at the end.
   var list = new Unit[units.Length];
   var count = 0;
   
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle() && units[i].gameObject.activeSelf)	 
         if(enemy && Party.AreEnemies((int)party, (int)units[i].party) || !enemy && units[i].party==party)
         {
           var dist = Map.Distance(pos, units[i].pos); 
             
           if(dist>=rangeMin && dist<=range)
           {      
             // With visibleOnly set, a unit without line of sight from pos is skipped.
             if(visibleOnly && !Map.IsVisible(pos, units[i].pos)) continue;
              
             list[count] = units[i];
             count++;
           }
         }

   if(count<1) return null;
   
   var result = new Unit[count];
   for(var i=0; i<count; i++) result[i] = list[i];
   
   return result;
 }
 
 /// <summary>
 /// Uses the same filter as GetUnitsInRange but stops at the first match instead of collecting.
 /// </summary>
 public static bool IsAnyUnitInRange(Vector3 pos, int rangeMin, int range, eParty party, bool visibleOnly, bool enemy)
 {
   pos.z = -pos.x - pos.y;
   
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle() && units[i].gameObject.activeSelf)	 
         if(enemy && Party.AreEnemies((int)party, (int)units[i].party) || !enemy && units[i].party==party)
         {
           var dist = Map.Distance(pos, units[i].pos);

           if(dist>=rangeMin && dist<=range)
           {
             if(visibleOnly && !Map.IsVisible(pos, units[i].pos)) continue;

             return true;
           }
         }

   return false;
 }
 
 public static bool IsAnyUnitAtObjectRange(GameObject go, int range, eParty party)
 {
  var pos = go.transform.position;
  
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle() && units[i].gameObject.activeSelf)
       if(units[i].party==party)
       {
         // Compares world transform positions, not map coordinates. The threshold grows with
         // range: range 2 gives a limit below 15.
         var dist = (units[i].transform.position - pos).magnitude;
         if(dist<5*(range+1))
         {
           Debug.Log("Dist:"+dist+"<"+(5*(range+1)));
        
           return true;
         }
       }

   return false; 
 }

 /// <summary>
 /// Collects units of the same party that can still be healed (GetMaxHeal above 0) within range.
 /// Returns null when there are none.
 /// </summary>
 public static Unit[] GetUnitsForHealing(Vector3 pos, int range, eParty party)
 {
   pos.z = -pos.x - pos.y;
  
   var list = new Unit[units.Length];
   var count = 0;
   
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle() && units[i].gameObject.activeSelf)	 
         if(party==units[i].party && units[i].GetMaxHeal()>0)
         {
           var dist = Map.Distance(pos, units[i].pos);

           if(dist<=range)
           {                     
             list[count] = units[i];
             count++;
           }
         }

   if(count<1) return null;
   
   var result = new Unit[count];
   for(var i=0; i<count; i++) result[i] = list[i];
   
   return result;   
 }
 
 /// <summary>
 /// Each filter narrows the set in turn. Heroes are skipped unless hero is set. Magic-immune units
 /// are dropped only when enemies are searched. armed requires attack above 0. Units already
 /// holding scrollID are left out. Only the positions are returned, or null when nothing matches.
 /// </summary>
 public static Vector3[] GetUnitsPos(eParty party, bool enemy, Vector3 pos, int range, bool hero, bool woundedOnly, bool armed, eScroll scrollID)
 {
  var list = new Vector3[units.Length];
  var count = 0;
 
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle() && !units[i].simple)
         if(enemy && Party.AreEnemies((int)party, (int)units[i].party) || !enemy && units[i].party==party)
           if(!units[i].hero || hero)
             if(!units[i].immuneToMagic || !enemy)	 
               if(!woundedOnly || units[i].GetMaxHeal()>0)
                 if(!armed || !(units[i].attack<=0))
      			   if(!units[i].HasScroll(scrollID))
                    if(Map.Distance(units[i].pos, pos)<=range)
                    {
                   	  list[count] = units[i].pos;
                      count++;
                    }
                            
   if(count<1) return null;
   
   var result = new Vector3[count];
   for(var i=0; i<count; i++) result[i] = list[i];
      
   return result;
 }
 
 public static Unit FindNearestUnit(Vector3 pos, eUnitType type, eParty party, bool enemy)
 {
   // The labels must be filled first; the loop then reads them back per unit position.
   Map.FillLabelsNoUnits(pos, type);
   
   Unit u = null;
   var minLabel = 32000;
   
   for(var i=0; i<units.Length; i++)
     if(units[i])
       if(units[i].IsObstacle())
         if(Map.GetLabel(units[i].pos)<minLabel && Map.GetLabel(units[i].pos)>0)
           if(enemy && Party.AreEnemies((int)party, (int)units[i].party) || !enemy && units[i].party==party)    
           {
             u = units[i];
             minLabel = Map.GetLabel(units[i].pos);
           }

   return u;
 }
 
 public static Unit[] GetUnits(eParty party)
 {
   if(units==null) return null;

   var list = new Unit[units.Length];
   var count = 0;
   
   for(var i=0; i<units.Length; i++)
     if(units[i] && units[i].party==party && units[i].IsAlive())
     {
       list[count] = units[i];
       count++;
     }
   
   if(count<1) return null;
   
   var result = new Unit[count];
   for(var i=0; i<count; i++) result[i] = list[i];
      
   return result;
 }
 
 public static Unit GetFirstAliveUnit(eParty party)
 {
   if(units==null) return null;
    
   for(var i=0; i<units.Length; i++)
     if(units[i] && units[i].party==party && units[i].IsAlive()) return units[i];
      
   return null; 
 }
 
 /// <summary>
 /// Counts only living units that are not simple.
 /// </summary>
 public static int CountUnits(eParty party)
 {
   if(units==null) return 0;

   var count = 0;
   
   for(var i=0; i<units.Length; i++)
     if(units[i] && units[i].party==party)
      if(units[i].IsAlive() && !units[i].simple) count++;
   
   return count;
 }
 
 public static int CountAllUnits()
 {
   if(units==null) return 0;

   var count = 0;
   
   for(var i=0; i<units.Length; i++)
     if(units[i])
      if(units[i].IsAlive() && !units[i].simple) count++;
   
   return count;
 }
 
 /// <summary>
 /// Returns same-party obstacles that can still act this turn, or null when there are none.
 /// </summary>
 public static Unit[] GetActiveUnits(eParty party)
 {
  var list = new Unit[units.Length];
  var count = 0;
 
   for(var i=0; i<units.Length; i++)
     if(units[i])
      if(units[i].party==party && units[i].IsObstacle() && units[i].CanDoSomething())
     {
       list[count] = units[i];
       count++;
     }

   if(count<1) return null;
   
   var result = new Unit[count];
   for(var i=0; i<count; i++) result[i] = list[i];
      
   return result;  
 }
 
 public static void EndTurn()
 {
   if(units==null) return;
 
   for(var i=0; i<units.Length; i++)
    if(units[i] && units[i].IsAlive())
     units[i].NewTurn();
 }
 
 public void Update()
 {
   // Runs only when the setting differs from the cached value, so units are not updated every
   // frame.
   if(lastBodies==MUI_data.Get(eCheck.bodies)) return;
  
   lastBodies = MUI_data.Get(eCheck.bodies);
   
   if(units!=null)
    for(var i=0; i<units.Length; i++)
    	if(units[i])
    		units[i].ShowBodies(lastBodies);
 }
 
}
