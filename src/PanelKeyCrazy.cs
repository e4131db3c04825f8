// The crazy mode's key shop popup: the key count, limit, refill time and price of the crazy battery.
public class PanelKeyCrazy : PanelKeyBase
{
	protected override int GetKeyAmount() { return G.BATTERY.GetCount(GetKeyType()); }
	protected override int GetMaxKeyAmount() { return G.BATTERY.GetMax(GetKeyType()); }
	// a purchase refills up to the maximum, like the normal battery
	protected override int GetBuyableAmount() { return GetMaxKeyAmount(); }
	protected override int GetRemainTime() { return G.BATTERY.GetRemainTime(GetKeyType()); }
	protected override TYPE_BATTERY GetKeyType() { return TYPE_BATTERY.crazy; }

	protected override bool IsMoneyEnough() { return G.MONEY.IsEnough(G.PRICE.key2); }
	protected override TYPE_MONEY GetMoneyTypeToBuyKey() { return G.PRICE.key2.type; }
	protected override int GetPriceToBuyKey() { return G.PRICE.key2.price; }
}
