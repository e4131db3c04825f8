/*
 * Reward display that uses the base class behaviour unchanged.
 */
using UnityEngine;


public class ResultRewardCrazy : ResultRewardBase
{
}
