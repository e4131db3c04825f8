/*
 * Reward view that takes its reward from the current crazy chapter in G.LOBBY_CRA.
 */
using UnityEngine;
using DG.Tweening;

public class PanelCrazyRewardPreview : PanelRewardViewBase
{
	protected override DReward GetRewardInfo()
	{
		return G.LOBBY_CRA.reward;
	}
}
