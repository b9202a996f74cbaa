/*
 * Upgrade button in the upgrade screen. Each time it is enabled, it waits one frame and then
 * builds its title from translations and the player's level for the upgrade. It also shows the
 * Purchased marker for premium upgrades already owned, then turns on its renderer and collider.
 * Click finds the nearest UI_Upgrades ancestor and opens the description for this upgrade.
 */
using UnityEngine;
using System.Collections;

public class UpgradeButton : MonoBehaviour 
{
 public eUpgrade id;
 
 private TextMesh title;
 
 private BoxCollider box;
 
 public void OnEnable()
 {
	StartCoroutine(Prepare()); 
 }
 
 public IEnumerator Prepare()
 {
  // Waits one frame before reading the child objects and player data.
  yield return null;
    
  if(!box) box = (BoxCollider)GetComponent(typeof(BoxCollider));

  title = (TextMesh)transform.Find("Text").GetComponent(typeof(TextMesh));

  var level = Player.GetUpgrade(id);

  if(title)
  {
   title.text = string.Empty;
   var i = (int)id;
   
   // The title falls back in order: the name key, then the plain upgrade key, then the enum name
   // itself.
   if(Trl.Has("tUpgrade_"+i+"_name")) title.text = Trl.Get("tUpgrade_"+i+"_name");
   else
   if(Trl.Has("tUpgrade_"+i)) title.text = Trl.Get("tUpgrade_"+i);
   else title.text = string.Empty+id;
    
   // A level above 0 is added on a new line, for example the translated tLevel text followed by "
   // 2".
   if(level>0) title.text += "\n"+Trl.Get("tLevel")+" "+level;
  }


  var uPar = Upgrades.GetParam((int)id);
    
  var purchased = transform.Find("Purchased");
  
  if(purchased) purchased.gameObject.SetActive(uPar.premium && level>0);
    
  renderer.enabled = true;
  if(box) box.enabled = true;
 }
 
 public void UpdatePrice()
 {
  var level = Player.GetUpgrade(id);

  var uPar = Upgrades.GetParam((int)id);
    
  var purchased = transform.Find("Purchased");
    
  if(uPar && purchased) purchased.gameObject.SetActive(uPar.premium && level>0);
 }
 
 public void Click()
 {
   UI_Upgrades uiu = null;
   // Walks up the parent chain until a UI_Upgrades component is found or the root is passed.
   for(var t = transform.parent; t && !uiu; t = t.parent) uiu = (UI_Upgrades)t.GetComponent(typeof(UI_Upgrades));
     
   if(uiu) uiu.OpenDescripion(Upgrades.GetParam((int)id), renderer.material);
 }
 
}
