// A row of the inventory's collection column: name, owned/total, NEW mark; a click picks the group.
using UnityEngine;

public class InvenGroupListItem : MonoBehaviour
{
	[SerializeField] private UILabel lblName = null;
	[SerializeField] private UILabel lblAmount = null;
	[SerializeField] private GameObject newMark = null;
	[SerializeField] private GameObject focusMark = null;

	private int gid;

	public void Set(InvenGroupListBase.Data _data, bool _focus)
	{
		gid = _data.gid;
		lblName.text = _data.name;
		lblAmount.text = string.Format("{0}/{1}", _data.level, _data.maxLevel);
		newMark.SetActive(_data.hasNew);
		focusMark.SetActive(_focus);
	}

	void OnClick()
	{
		G.DispatchEvent(EventCreator.ClickGroupBtn(gid));
	}
}
