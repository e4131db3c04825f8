/*
 * Quest row that shows the reward, name and progress; its Get click is forwarded to the owner
 * passed to Init.
 */
using UnityEngine;

public class ItemQuest : MonoBehaviour
{
	public WidReward	widReward;
	public UILabel		lblName;
	public UILabel		lblProgress;
	public UIProgressBar barProgress;
	public UIWidget		grpProgress;
	public UIWidget		grpClear;
	public UIWidget		grpComplete;

	[System.NonSerialized]
	public DQuest		info;
	
	private GameObject	owner;

	public void Init(GameObject _owner, DQuest _info)
	{
		owner = _owner;
		info = _info;
		widReward.Init(info.reward, true);
		lblName.text = info.name;

		// Only the group that matches the status is shown: open shows grpProgress, clear shows
		// grpClear and close shows grpComplete. Any other status hides all three.
		NGUITools.SetActive(grpProgress.gameObject, info.status == TYPE_QUEST_STATUS.open);
		NGUITools.SetActive(grpClear.gameObject, info.status == TYPE_QUEST_STATUS.clear);
		NGUITools.SetActive(grpComplete.gameObject, info.status == TYPE_QUEST_STATUS.close);
		lblProgress.text = string.Format("{0} / {1}", info.score, info.limit);
		barProgress.value = info.progress;
	}

	public void OnClick_Get()
	{
		// Sends this row to the owner's OnClick_Get; nothing fails if the owner has no such
		// method.
		owner.SendMessage("OnClick_Get", this, SendMessageOptions.DontRequireReceiver);
	}
}
