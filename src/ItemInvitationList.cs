// A row of the invitation list: two friend cells.
using System.Collections.Generic;
using UnityEngine;

public class ItemInvitationList : ScrollViewItemBase
{
	[SerializeField] private List<ItemInvitationListSub> subList = null;

	/// <summary>
	/// Fills one cell per sub entry in order and hides the cells past the list's end. With two
	/// cells and one friend, the second cell is hidden.
	/// </summary>
	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		Data _realData = _data as Data;
		for (int i = 0; i < subList.Count; i++)
		{
			bool _has = i < _realData.subDataList.Count;
			subList[i].gameObject.SetActive(_has);
			if (_has)
			{
				subList[i].SetData(_realData.subDataList[i]);
			}
		}
	}

	public class Data : DataBase
	{
		public List<ItemInvitationListSub.Data> subDataList;

		public Data(int _dataID) : base(_dataID)
		{
		}
	}
}
