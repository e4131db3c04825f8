/*
 * Inherits only the empty base methods, so it sends no events.
 */
using UnityEngine;

public class UnityImpl : AnalyticsImpl {
	
}
