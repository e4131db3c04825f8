/// <summary>
/// Ways to revive a run, and reward kinds in numbered blocks: currencies and keys from 1, boosters
/// with revive from 21, cars and pets from 41, gatchas and tickets from 61.
/// </summary>
public enum TYPE_REVIVE
{
	none,

	battery,
	item,
	money,
	watch,
}

public enum TYPE_REWARD
{
	none,
	
	coin,
	cube,
	bube,
	
	key1,
	key2,
	key3,
	
	key1FT,
	key2FT,
	key3FT,
	keysFT,
	
	spin1D,
	spin4H,
	
	tbox1D,
	tbox4H,
	cube4H,
	
	booster1 = 21,
	booster2,
	booster3,
	
	revive,
	retryCrazy,
	
	car		= 41,
	pet,
	
	carGatcha		= 61,
	petGatcha,
	/// <summary>
	/// 63 matches the implicit value, so an insert after petGatcha would make two names share it.
	/// </summary>
	carGatchaTicket	= 63,
	petGatchaTicket,
}
