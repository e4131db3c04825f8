// A friend cell of the key asking list: name, picture and the pick toggle.
using UnityEngine;

public class ItemKeyAskListSub : MonoBehaviour
{
	[SerializeField] private UILabel lbName = null;
	[SerializeField] private UIToggle toggleAsk = null;

	private Data data;

	public void SetData(Data _data)
	{
		data = _data;
		lbName.text = data.friendInfo.name;
		GetComponent<ProfilePictureSetter>().Set(data.friendInfo);
		toggleAsk.value = data.targetToAsk;
	}

	void Awake()
	{
		EventDelegate.Set(toggleAsk.onChange, OnChange_Ask);
	}

	void OnChange_Ask()
	{
		if (null != data)
			data.targetToAsk = toggleAsk.value;
	}

	public class Data
	{
		public DUserFriend friendInfo;
		public bool targetToAsk;
	}
}
