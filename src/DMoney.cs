using System.Collections.Generic;

/// <summary>
/// The player's currencies from the account: coin, cube (gem) and bube (black gem).
/// </summary>
public class DMoney
{
	public int coin;
	public int cube;
	public int bube;

	public void UpdateByJson(Dictionary<string, object> _json)
	{
		if (_json.Has("coin")) coin = int.Parse(_json["coin"].ToString());
		if (_json.Has("cube")) cube = int.Parse(_json["cube"].ToString());
		if (_json.Has("bube")) bube = int.Parse(_json["bube"].ToString());
	}

	/// <summary>
	/// True if the player holds the price in its currency; free, cash and ad prices are always
	/// affordable here.
	/// </summary>
	public bool IsEnough(DPrice _price)
	{
		switch (_price.type)
		{
			case TYPE_MONEY.coin: return coin >= _price.price;
			case TYPE_MONEY.cube: return cube >= _price.price;
			case TYPE_MONEY.bube: return bube >= _price.price;
			default: return true;
		}
	}
}
