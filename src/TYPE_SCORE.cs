/// <summary>
/// Kinds of scoring event: player turns, combos and items first, then npc events, counted from none
/// at 0.
/// </summary>
public enum TYPE_SCORE
{
	none,

	//--------------------
	// player
	//--------------------
	turn1,
	turn2,
	turn3,
	
	turnAccuracy,
	turnFinal,
	combo,
	comboLimit,
	
	itemScore1,
	itemScore2,
	itemRandom,
	
	//--------------------
	// npc
	//--------------------
	npcPress,
	heart,
	
	bossAttack,
}
