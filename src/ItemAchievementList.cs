/*
 * One row in the achievement scroll list. SetData casts the row data to Data and fills the icon,
 * goal text, progress label and bar, reward icons and state panel from its DQuest. The reward
 * button sends QUEST_GET with the quest id behind a mini loading popup. Success and failure are
 * announced as global events carrying the quest id, not handled in the row. Awake binds the button
 * once, so reused rows keep working after SetData is called again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemAchievementList : ScrollViewItemBase
{
	//----------------------------- Field -----------------------------------
	[SerializeField] private UISprite imgAchievement; // 도전 과제 이미지
	[SerializeField] private UISprite imgAchievementShadow;
	[SerializeField] private UILabel lbGoal; // 도전 과제 내용
	[SerializeField] private UILabel lbRecord; // 수행도
	[SerializeField] private UIButton btnReward; // 보상 받기 버튼
	[SerializeField] private UISprite imgReward; // 보상 아이템 이미지
	[SerializeField] private UISprite imgRewardShadow;
	[SerializeField] private UILabel lblReward;
	[SerializeField] private UISprite imgReward2; // 보상 아이템 이미지
	[SerializeField] private UISprite imgReward2Shadow;
	[SerializeField] private UILabel lblReward2;

	[SerializeField] private GameObject stateProgress; // 진행 중
	[SerializeField] private UIProgressBar pbar; // 프로그레스바
	[SerializeField] private GameObject stateReward; // 보상 가능
	[SerializeField] private GameObject stateEnd; // 완료

	/// <summary>
	/// Null when SetData gets data that is not a Data, because of the as cast.
	/// </summary>
	private Data realData;

	public class Data : DataBase
	{
		/// <summary>
		/// Quest shown by this row.
		/// </summary>
		public DQuest info;

		public Data(int _dataID) : base(_dataID) { }
	}

	//----------------------------- Method -----------------------------
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		// The Init calls below read realData.info, so _data must be a Data with info set.
		realData = _data as Data;

		InitAchievementIcon();
		InitGoal();
		InitRecord();
		InitRewardIcon();
		InitState();
	}

	//----------------------------- Init -----------------------------
	private void Awake()
	{
		CheckField();

		EventDelegate.Set(btnReward.onClick, OnClick_Reward);
	}

	private void CheckField()
	{
		// These checks only log missing Inspector links; the later Init methods still use the
		// fields.
		if (null == imgAchievement) { Debug.LogError("imgAchievement is null"); }
		if (null == imgAchievementShadow) { Debug.LogError("imgAchievementShadow is null"); }
		if (null == lbGoal) { Debug.LogError("lbGoal is null"); }
		if (null == lbRecord) { Debug.LogError("lbRecord is null"); }
		if (null == btnReward) { Debug.LogError("btnReward is null"); }
		if (null == stateProgress) { Debug.LogError("stateProgress is null"); }
		if (null == stateReward) { Debug.LogError("stateReward is null"); }
		if (null == stateEnd) { Debug.LogError("stateEnd is null"); }
		if (null == imgReward) { Debug.LogError("imgReward is null"); }
		if (null == imgRewardShadow) { Debug.LogError("imgRewardShadow is null"); }
		if (null == lblReward) { Debug.LogError("lblReward is null"); }
		if (null == imgReward2) { Debug.LogError("imgReward2 is null"); }
		if (null == imgReward2Shadow) { Debug.LogError("imgReward2Shadow is null"); }
		if (null == lblReward2) { Debug.LogError("lblReward2 is null"); }
	}

	private void InitAchievementIcon()
	{
		// The quest type is padded to four digits, so type 7 gives sprite "ach0007".
		imgAchievement.spriteName = string.Format("ach{0:0000}", realData.info.questType);
		imgAchievementShadow.spriteName = string.Format("ach{0:0000}", realData.info.questType);
	}

	private void InitGoal()
	{
		lbGoal.text = realData.info.name;
	}

	private void InitRecord()
	{
		// With score 3 and limit 10 the label reads "( 3 / 10 )" and the bar is 0.3. A limit of 0
		// gives infinity or NaN from the float division rather than an exception.
		lbRecord.text = string.Format("( {0} / {1} )", realData.info.score, realData.info.limit);
		pbar.value = (float)realData.info.score / (float)realData.info.limit;
	}

	private void InitRewardIcon()
	{
		// A quest without a reward blanks both reward slots.
		if (realData.info.reward == null)
		{
			imgReward.spriteName = string.Empty;
			imgRewardShadow.spriteName = string.Empty;
			lblReward.text = string.Empty;

			imgReward2.spriteName = string.Empty;
			imgReward2Shadow.spriteName = string.Empty;
			lblReward2.text = string.Empty;
			return;
		}

		imgReward.spriteName = realData.info.reward.icon;
		imgRewardShadow.spriteName = realData.info.reward.icon;
		lblReward.text = realData.info.reward.amount.ToString();

		// The second slot gets the same icon and amount as the first.
		imgReward2.spriteName = realData.info.reward.icon;
		imgReward2Shadow.spriteName = realData.info.reward.icon;
		lblReward2.text = realData.info.reward.amount.ToString();
	}

	private void InitState()
	{
		// Everything is hidden first so a reused row keeps no panel from its last quest; a status
		// outside these three cases leaves all panels hidden.
		stateProgress.SetActive(false);
		stateReward.SetActive(false);
		stateEnd.SetActive(false);

		switch (realData.info.status)
		{
			case TYPE_QUEST_STATUS.open:
				stateProgress.SetActive(true);
				break;
			case TYPE_QUEST_STATUS.clear:
				stateReward.SetActive(true);
				break;
			case TYPE_QUEST_STATUS.close:
				stateEnd.SetActive(true);
				break;
		}
	}

	private void OnClick_Reward()
	{
		RequestReward();
	}

	private void RequestReward()
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		DRequestParam dRequestParam = new DRequestParam();
		dRequestParam.Add("quest", realData.info.id);

		RequestUtil.Api("QUEST_GET", dRequestParam.ToForm(), OnSuccess_RequestReward, OnError_RequestReward);
	}

	private void OnError_RequestReward(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		G.DispatchEvent(EventCreator.ErrorAchievementReward());
	}

	private void OnSuccess_RequestReward(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		// The quest id goes with the event so listeners can tell which quest was rewarded.
		G.DispatchEvent(EventCreator.SuccessAchievementReward(realData.info.id));
	}
}
