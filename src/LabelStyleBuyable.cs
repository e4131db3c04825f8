// Colours a price label by whether the player can pay it (red while short), following money changes.
using UnityEngine;

public class LabelStyleBuyable : MonoBehaviour
{
	private static readonly Color COLOR_SHORT = new Color(1f, 0.2f, 0.2f);

	private UILabel label;
	private Color originColor;
	private TYPE_MONEY moneyType = TYPE_MONEY.free;
	private int price;

	/// <summary>
	/// The label's colour at this moment becomes its normal colour. Until Init runs, UpdateStyle
	/// does nothing.
	/// </summary>
	public void Init(UILabel _label)
	{
		label = _label;
		originColor = _label.color;
	}

	public void SetData(TYPE_MONEY _moneyType, int _price)
	{
		moneyType = _moneyType;
		price = _price;
		UpdateStyle();
	}

	/// <summary>
	/// Checked every frame, so the colour follows money changes.
	/// </summary>
	void Update()
	{
		UpdateStyle();
	}

	void UpdateStyle()
	{
		if (null == label || null == G.MONEY)
			return;
		label.color = (GetMoney() < price) ? COLOR_SHORT : originColor;
	}

	/// <summary>
	/// Money types other than coin, cube and bube give int.MaxValue, so such a price never shows as
	/// short.
	/// </summary>
	int GetMoney()
	{
		switch (moneyType)
		{
		case TYPE_MONEY.coin: return G.MONEY.coin;
		case TYPE_MONEY.cube: return G.MONEY.cube;
		case TYPE_MONEY.bube: return G.MONEY.bube;
		}
		return int.MaxValue;
	}
}
