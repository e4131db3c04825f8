/*
 * Overrides nothing, so every analytics call on it does nothing.
 */
using UnityEngine;

public class FacebookImpl : AnalyticsImpl {
	
}
