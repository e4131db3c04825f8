/*
 * Event task kinds numbered 1 to 18; use_key1 to use_key3 take 10 to 12 in order.
 */
using UnityEngine;

public enum TYPE_EVENT
{
	attend = 1,
	invite = 2,
	send_key = 3,
	use_cube = 4,
	use_bube = 5,
	use_coin = 6,
	gatcha_cube = 7,
	gatcha_coin = 8,
	use_spin = 9,
	use_key1 = 10,
	use_key2 = 11,
	use_key3 = 12,
	play_rac2 = 13,
	revive = 14,
	retry_crazy = 15,
	complete_crazy = 16,
	win_rac5 = 17,
	star = 18,
}
