/*
 * Single on-screen info panel. Its static methods reach the panel through the instance stored in
 * Awake and do nothing before one exists. Show(Unit) fills the portrait, texts and condition bar.
 * ShowScroll fills a scroll's icon and text. Both call Show(), which turns the parts on and starts
 * a coroutine that resizes the background after the frame ends, once the text bounds match the new
 * text. Hide turns everything off again.
 */
using UnityEngine;
using System.Collections;

public class UnitWindow : MonoBehaviour 
{

 public TextMesh text;
 public TextMesh text2;
 public GameObject bkg;
 public Renderer portrait;
 public Renderer progress;
 
 static UnitWindow inst;
 
 public void Awake ()
 {
   inst = this;
   
   // The panel's own renderer is hidden; only its child parts are drawn.
   if(renderer) renderer.enabled = false;
   
   Hide();
 }
 
 public static void Hide()
 {
   if(!inst) return;
   
   inst.bkg.SetActive(false);
   inst.text.gameObject.SetActive(false);
   inst.text2.gameObject.SetActive(false);
   
   inst.portrait.enabled = false;
   inst.progress.enabled = false;
 }
 
 public static void Show(Unit u)
 {
   if(!inst) return;
   
   if(u.portrait) inst.portrait.material = u.portrait;
   
   inst.text.text = u.GetText();
   inst.text2.text = u.GetInfo();
   
   inst.progress.enabled = true;
   inst.progress.material.SetFloat("_progress", u.GetCondition());
   
   Show();
   
   // Colors are set after Show() so they apply to the parts that were just turned on.
   Party.SetUnitWindowColor((int)u.party, inst.bkg.renderer.material, u.hero);
   inst.text.color = Party.GetTextColor((int)u.party, u.hero);
   inst.text2.color = Party.GetTextColor((int)u.party, u.hero);
 }
 
 public static bool IsVisible()
 {
   if(!inst) return false; 
   return inst.bkg.activeSelf;
 }
 
 public static void ShowScroll(string t, Material ic)
 {
   if(!inst) return;
   
   inst.portrait.material = ic;
   
   inst.progress.enabled = false;
   
   inst.text.text = t;
   inst.text2.text = string.Empty;
   
   Show();

   // Color values are written as 0-255 byte values and divided by 255 to get Unity's 0-1 range.
   inst.bkg.renderer.material.SetColor("_Color", new Color(33, 47, 99, 208)/255f);
   inst.text.color = new Color(255, 216, 169, 255)/255f;
 }
 
 public static void Show()
 {
   if(!inst) return;
   
   inst.text.gameObject.SetActive(true);
   inst.text2.gameObject.SetActive(true);
   inst.bkg.SetActive(true);
   
   inst.portrait.enabled = true;
   
   inst.UpdateBkg();
 }
 
 public void UpdateBkg()
 {
   // A coroutine can't be started on an inactive object, so the resize is skipped while the panel
   // is hidden in the hierarchy.
   if(gameObject.activeInHierarchy) StartCoroutine(UpdateBkg2());
 }
 
 public IEnumerator UpdateBkg2()
 {
  yield return new WaitForEndOfFrame();
  
  // For example, with text bounds of 10×3 at scale 1 and an empty text2, size becomes (12.4, 3.4).
  // y becomes 3.4+0−0.2=3.2, which stays above the 2.3 minimum. The background is then placed at
  // (5.95, −1.5), so it hangs right and down from the panel origin.
  var size = inst.text.renderer.bounds.size/MUI_data.scale + new Vector3(2.4f, 0.4f, 0);
  var size2 = inst.text2.text != string.Empty ? inst.text2.renderer.bounds.size/MUI_data.scale + new Vector3(0.4f, 0, 0) : Vector3.zero;
  
  size.x = Mathf.Max(size.x, size2.x); 
  size.y += size2.y - 0.2f;
  size.y = Mathf.Max(size.y, 2.3f);
  
  bkg.transform.localScale = new Vector3(size.x, size.y, 1f);
  bkg.transform.localPosition = new Vector3(size.x/2-0.25f, -size.y/2+0.1f, 1f);
   
  bkg.SendMessage("Calculate");
 }
 
}
