// One cell of the inventory grid (three per row): the cubie or pet picture, owned or not, focus, NEW and
// equipped marks. A click asks the list to move the focus; a focused cell tells the panel which unit to show.
using UnityEngine;

public class InvenGroupDetailItemSubBase : MonoBehaviour
{
	[SerializeField] private UITexture texIcon = null;
	[SerializeField] private GameObject notHaveMark = null;
	[SerializeField] private GameObject focusMark = null;
	[SerializeField] private GameObject newMark = null;
	[SerializeField] private GameObject playingMark = null;

	private DataBase data;

	public void Set(DataBase _data)
	{
		data = _data;
		PanelInvenBase.DataBase _inven = data.invenData;
		if (TYPE_REWARD.pet == _inven.GetRewardType())
		{
			ResourceUtil.SetTexture(texIcon, PrefabUtil.GetPetImg(_inven.GetMID()), "image/pet");
		}
		else
		{
			ResourceUtil.SetTexture(texIcon, PrefabUtil.GetCarImg(_inven.GetMID()), "image/car");
		}
		// units not owned yet are shown dark
		texIcon.color = _inven.has ? Color.white : Color.black;
		notHaveMark.SetActive(!_inven.has);
		playingMark.SetActive(_inven.IsPlaying());
		SetNewMark();
	}

	public void SetFocus()
	{
		focusMark.SetActive(data.focus);
		if (data.focus)
		{
			G.DispatchEvent(EventCreator.FocusGroupDetailListItem(data.invenData.GetPID()));
		}
	}

	public void SetNewMark()
	{
		newMark.SetActive(data.invenData.isNew);
	}

	void OnClick()
	{
		G.DispatchEvent(EventCreator.ClickGroupDetailListItem(data.invenData.GetPID()));
	}

	public class DataBase
	{
		public PanelInvenBase.DataBase invenData;
		public bool focus;
	}
}
