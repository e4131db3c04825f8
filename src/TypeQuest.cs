/// <summary>
/// Quest status, and quest goal types whose numbers run 22 to 28, then 16, 29 and 30, out of
/// declaration order.
/// </summary>
public enum TYPE_QUEST_STATUS
{
	open,
	clear,
	close,
}

public enum TYPE_QUEST_TYPE
{
	cnt_jump = 22,
	cnt_jumpX,
	cnt_turn3,
	cnt_turn2,
	cnt_turn1,
	max_combo,
	max_score,
	
	get_item = 16,
	hit_obs =29,
	crash_obs=30,
}
