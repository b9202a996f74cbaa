/*
 * Shop row for one scroll: it shows the scroll's name, description, price and how many the player
 * owns with their resale value, and it lets the player buy or sell one. Setup must run first,
 * because it loads the scroll parameters and the shop building's upgrade parameter that every
 * refresh reads. The row refreshes on enable, after each purchase or sale, and about once per
 * second in Update.
 */
using UnityEngine;

[System.Serializable]
public class ScrollShopButton : MonoBehaviour {

  public eScroll scroll; 
  public int buildingLevel = 1; 
  
 
  public TextMesh text;
  public TextMesh textHas;
	public TextMesh textPrice;
	public GameObject buyButton;
  public Renderer icon;
  public Renderer iconHas;

  private ScrollParam param;
  private UParam buildingPar;
  private int time;
  
  public void Awake() {
  }
  
  public void Setup(eScroll s, int l) {
    scroll = s;
    buildingLevel = l;

    param = ScrollsParam.Get(scroll);
    // Walks three parents up to find the ShopBuilding and reads the parameter of its current
    // upgrade; the row must sit exactly at that depth.
    buildingPar = Upgrades.GetParam((int)((ShopBuilding)transform.parent.parent.parent.GetComponent(typeof(ShopBuilding))).upgrade);
    UpdateTextAndButton();
  }

  public void UpdateTextAndButton() {
    // Описание скролла
    text.text = param.Name()+"\n"+param.Descr();
    text.gameObject.SendMessage("TextChanged");

    // Может ли игрок купить скролл
    buyButton.SetActive(param.cost_gold <= Player.GetGold());

    icon.material = param.icon;
    
   	int k = Player.GetScrolls().GetScrollAmount(scroll);
    if (k < 1)  iconHas.gameObject.SetActive(false);
    else {
    iconHas.gameObject.SetActive(true);
    iconHas.material = param.icon;
    // Resale value is half the cost using integer division, so a cost of 15 sells for 7.
    textHas.text = ""+k+"x  "+(param.cost_gold/2);
	textHas.gameObject.SendMessage("Calculate");
    }
    
    textPrice.text = ""+param.cost_gold;
    // Runs after the gold check, so too low a building level hides the button even when the player
    // can afford the scroll.
    if (buildingPar.GetVal() < buildingLevel) buyButton.SetActive(false);
  }
  
  public void OnEnable() {
    if (scroll != eScroll.none) UpdateTextAndButton();
  }
  
  public void Buy() {
    Player.GetScrolls().AddScroll(scroll, 1);
    Player.AddGold(-param.cost_gold);
    Player.SaveToDisk();
    UpdateTextAndButton();
  }

  public void Sell() {
    Player.GetScrolls().AddScroll(scroll, -1);
    Player.AddGold(param.cost_gold/2);
    Player.SaveToDisk();
    UpdateTextAndButton();
  }

  public void Update () {
    if (time < Time.time){
      // Time is truncated to an int: at Time.time 3.4 the next refresh happens once the clock
      // passes 4.
      time= (int)(Time.time+1);
      UpdateTextAndButton();
    }
  }

}
