/*
 * Loads the UpgradesParam prefab once and keeps it across scene loads. Every UParam in the
 * prefab's hierarchy, below the root, becomes an entry in the static up array. Lookups call Init
 * lazily, so the array is built before it is read. Save data stores the upgrades with a value
 * above 0 under their enum names. Loading maps those names back to parameters.
 */
using UnityEngine;

public class Upgrades : MonoBehaviour 
{
 public static UParam[] up;

 static Upgrades instance = null;
 
 static bool destroyed = false;
 
 public void OnDestroy ()
 {
 }

 public static bool IsDestroyed()
 {
   return destroyed; 
 }
    
 public static void Init()
 {
   // Init builds the array only once, unless ClearAllMembers has dropped the instance.
   if(instance) return;
  
   if(IsDestroyed())
   {
    Debug.LogError("Upgrades.Init called after destroyed");
    return;
   }

   var go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/UpgradesParam"));
   // Kept alive across scene loads so the parameters survive scene changes.
   DontDestroyOnLoad(go);
     
   instance = (Upgrades)go.GetComponent(typeof(Upgrades));
   instance.InitLocal();
 }
 
 void InitLocal()
 {
   // Counts and fills walk the hierarchy in the same order, so the array is sized exactly for what
   // AddUParams writes.
   var count = CountUParams(transform);
   if(count==0) Debug.LogError("Missing UParam children in UpgradesParam object");
   
   up = new UParam[count]; 
   var dummy = AddUParams(transform, 0);
 }
 
 int CountUParams(Transform tran)
 {
  var sum = 0;  
  // Direct children are counted first, then each child's subtree. The root's own UParam is not
  // counted.
  foreach(Transform child in tran) if(child.GetComponent(typeof(UParam))) sum++;
  
  foreach(Transform child in tran)
  {
   sum += CountUParams(child);
  }
  return sum;
 }
 
 int AddUParams(Transform tran, int index)
 {
  foreach(Transform child in tran)
  {
   var param = (UParam)child.GetComponent(typeof(UParam));
   
   if(param)
   {
    // A parameter whose parent also has a UParam records the parent's id as its previous upgrade.
    if(child.parent)
    {
     var parentParam = (UParam)child.parent.GetComponent(typeof(UParam));
     if(parentParam) param.previous = parentParam.id;
    }
    
    // The index advances only for children that carry a UParam. The return value is the next free
    // slot for the caller's recursion.
    up[index++] = param;
   }
  }
  
  foreach(Transform child in tran)
  {
   index = AddUParams(child, index);
  }
  
  return index;
 }

 public static int GetStartVal(int id)
 {
  if(!instance) Init();
   
  // Linear scan by id; an unknown id yields a start value of 0.
  foreach(var param in up) if((int)param.id==id) return param.startVal;
  
  return 0;
 }

 public static UParam GetParam(int id)
 {
  if(!instance) Init();
   
  foreach(var param in up) if((int)param.id==id) return param;
  
  return null; 
 }
 
 public static bool Has(int id)
 {
   var par = GetParam(id);
   // An upgrade counts as owned only when its value is above its start value. An unknown id gives
   // false.
   return par ? par.GetVal() > par.startVal : false;
 }
 
 public void GenerateObjects()
 {
 }
 
 public static void ClearAll()
 {
  foreach(var param in up) if(param) param.Reset();
 }
 
 /// <summary>
 /// Drops the current parameters, destroys their object, and loads a fresh copy from the resource.
 /// </summary>
 public static void ClearAllMembers()
 {
  if(!instance) return;
  
  var go = instance.gameObject;

  up = null;
  instance = null;

  Destroy(go);
  
  Init();
 }

 public static JSONObject GetSave()
 {
  if(!instance) Init();
   
  var s = new JSONObject(JSONObject.Type.OBJECT);
  
  var u = new JSONObject(JSONObject.Type.ARRAY);
    
  foreach(UParam p in up)
  {
    var id = p.id;
    var val = p.GetVal();
    var unitsCount = p.GetUnitsCount();

    // Only values above 0 are saved, as e (enum name), v (value) and c (units count).
    if(val>0)
    {
      var js = new JSONObject(JSONObject.Type.OBJECT);
      js.AddField("e", id.ToString());
      js.AddField("v", val);   
      js.AddField("c", unitsCount);       
      
      u.Add(js);
    }    
  }

  s.AddField("u", u);

  return s; 
 }

 public static void LoadSave(JSONObject jsonSave)
 {
  if(!instance) Init();
   
  if(!jsonSave) return;
  
  var u = jsonSave.GetField("u");
  
  if(u && u.type==JSONObject.Type.ARRAY)
  {
    foreach(JSONObject ju in u.list)
    {
      string et = null; int v = 0; int unitsCount = 0;
      
      ju.GetField(ref et, "e");
      ju.GetField(ref v, "v");
      ju.GetField(ref unitsCount, "c");
      
      // Entries whose names don't match an eUpgrade are skipped.
      if(System.Enum.IsDefined(typeof(eUpgrade), et)) 
      {
       var id = (eUpgrade)System.Enum.Parse(typeof(eUpgrade), et);
       var param = GetParam((int)id);
       
       if(param)
       {
         param.SetVal(v, true);
         param.SetUnitsCount(unitsCount, true);
       }
      }
    }
  }   
 }
 
 public static int GetNumOfUpgradesWithoutStartValInSave(JSONObject jsonSave)
 {
  if(!instance) Init();

  if(!jsonSave) return 0; 
  
  var res = 0;
  
  var u = jsonSave.GetField("u");
  
  if(u && u.type==JSONObject.Type.ARRAY)
  {
    foreach(JSONObject ju in u.list)
    {
      string et = null; int v = 0; 
      
      ju.GetField(ref et, "e");
      ju.GetField(ref v, "v");

      if(System.Enum.IsDefined(typeof(eUpgrade), et)) 
       res += Mathf.Max(v-GetStartVal((int)System.Enum.Parse(typeof(eUpgrade), et)), 0);
    }
  }  
  
  return res;
 }
 
}
