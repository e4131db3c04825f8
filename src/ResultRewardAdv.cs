// The game rewards of the adventure clear, plus the chapter clear reward when the chapter's last stage was cleared.
using System.Collections.Generic;

public class ResultRewardAdv : ResultRewardBase
{
	private DReward chapterClearReward = null;

	public void Init(List<DReward> _rewardList, DReward _chapterClearReward)
	{
		Init(_rewardList);
		chapterClearReward = _chapterClearReward;
	}

	/// null when there is none
	public DReward GetChapterClearReward()
	{
		return chapterClearReward;
	}
}
