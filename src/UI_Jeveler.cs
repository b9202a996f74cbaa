/*
 * Trades gems for gold at fixed rates: buying one gem costs 400 gold and selling one returns 200.
 * Each action reprints both panels, and the two keys passed to Print choose the status line under
 * the buy and sell text.
 */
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
		text.text = Trl.GetFormat("tJevelerInfo", ""+ Price());
		text.text += "\n" + Trl.Get(tb);
		text.gameObject.SendMessage("TextChanged");
		
		// The sell price is the buy price minus 200.
		textSell.text = Trl.GetFormat("tJevelerSellInfo", ""+ (Price() - 200));
		textSell.text += "\n" + Trl.Get(ts);
		textSell.gameObject.SendMessage("TextChanged");
	}
	
	public void Buy()
	{
		if (Player.GetGold() >= Price())
		{
			Player.AddGold(-Price());
			Player.AddGems(1);
			Print("tGemPurchased", "tJevelerPriceInfo");
		}
		else Print("tNotEnoghGold", "tJevelerPriceInfo");
	}
	
	public void Sell()
	{
		if (Player.GetGems() >= 1)
		{
			Player.AddGold(Price() - 200);
			Player.AddGems(-1);
			Print("tJevelerPriceInfo", "tGemSold");
		}
		else Print("tJevelerPriceInfo", "tNotEnoghGems");
	}
	
	private int Price()
	{
		return 400;
	}
}
