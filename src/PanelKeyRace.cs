// The race mode's key shop popup: the key count, limit, refill time and price of the race battery.
public class PanelKeyRace : PanelKeyBase
{
	protected override int GetKeyAmount() { return G.BATTERY.GetCount(GetKeyType()); }
	protected override int GetMaxKeyAmount() { return G.BATTERY.GetMax(GetKeyType()); }
	// a purchase refills up to the maximum, like the normal battery
	protected override int GetBuyableAmount() { return GetMaxKeyAmount(); }
	protected override int GetRemainTime() { return G.BATTERY.GetRemainTime(GetKeyType()); }
	protected override TYPE_BATTERY GetKeyType() { return TYPE_BATTERY.race; }

	protected override bool IsMoneyEnough() { return G.MONEY.IsEnough(G.PRICE.key3); }
	protected override TYPE_MONEY GetMoneyTypeToBuyKey() { return G.PRICE.key3.type; }
	protected override int GetPriceToBuyKey() { return G.PRICE.key3.price; }
}
