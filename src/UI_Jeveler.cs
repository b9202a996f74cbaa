using UnityEngine;

[System.Serializable]
public class UI_Jeveler : MonoBehaviour
{
	public TextMesh text;
	public TextMesh textSell;
	
	public void OnEnable()
	{
		Print("tJevelerPriceInfo", "tJevelerPriceInfo");
	}
	
	public void Print(string tb, string ts)
	{
		var j = this;
		text.text = Trl.GetFormat("tJevelerInfo", ""+ j.Price());
		text.text += "\n" + Trl.Get(tb);
		text.gameObject.SendMessage("TextChanged");
		
		textSell.text = Trl.GetFormat("tJevelerSellInfo", ""+ (j.Price() - 200));
		textSell.text += "\n" + Trl.Get(ts);
		textSell.gameObject.SendMessage("TextChanged");
	}
	
	public void Buy()
	{
		var j = this;
		if (Player.GetGold() >= j.Price())
		{
			Player.AddGold(-j.Price());
			Player.AddGems(1);
			j.Print("tGemPurchased", "tJevelerPriceInfo");
		}
		else j.Print("tNotEnoghGold", "tJevelerPriceInfo");
	}
	
	public void Sell()
	{
		var j = this;
		if (Player.GetGems() >= 1)
		{
			Player.AddGold(j.Price() - 200);
			Player.AddGems(-1);
			j.Print("tJevelerPriceInfo", "tGemSold");
		}
		else j.Print("tJevelerPriceInfo", "tNotEnoghGems");
	}
	
	private int Price()
	{
		return 400;
	}
}
