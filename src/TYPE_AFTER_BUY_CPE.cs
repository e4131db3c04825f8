/*
 * Step after a purchase: close = 0, garage or select.
 */
using UnityEngine;

public enum TYPE_AFTER_BUY_CPE
{
	close = 0,
	garage = 1,
	select = 2
}
