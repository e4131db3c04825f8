// One row of the inventory grid: up to three cells.
using System.Collections.Generic;
using UnityEngine;

public class InvenGroupDetailListItem : ScrollViewItemBase
{
	[SerializeField] private List<InvenGroupDetailItemSubBase> subItems = null;

	private Data realData;

	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		realData = _data as Data;
		for (int i = 0; i < subItems.Count; i++)
		{
			bool _has = i < realData.subDataList.Count;
			subItems[i].gameObject.SetActive(_has);
			if (_has)
			{
				subItems[i].Set(realData.subDataList[i]);
			}
		}
		// the focus is told once the whole row is set (a focused NEW unit updates every cell's mark)
		SetFocus();
	}

	public void SetFocus()
	{
		for (int i = 0; i < realData.subDataList.Count && i < subItems.Count; i++)
		{
			subItems[i].SetFocus();
		}
	}

	public void SetNewMark()
	{
		// a row not filled yet has no marks to update
		if (null == realData)
			return;
		for (int i = 0; i < realData.subDataList.Count && i < subItems.Count; i++)
		{
			subItems[i].SetNewMark();
		}
	}

	public class Data : DataBase
	{
		public List<InvenGroupDetailItemSubBase.DataBase> subDataList;

		public Data(int _dataID) : base(_dataID)
		{
		}

		public bool IsSubData(int _pid)
		{
			return -1 != subDataList.FindIndex(e => e.invenData.GetPID() == _pid);
		}

		/// the first owned unit of the row, -1 if none
		public int FindFirstHasPid()
		{
			InvenGroupDetailItemSubBase.DataBase _sub = subDataList.Find(e => e.invenData.has);
			return (null != _sub) ? _sub.invenData.GetPID() : -1;
		}

		public InvenGroupDetailItemSubBase.DataBase GetFirstSubData()
		{
			return subDataList[0];
		}
	}
}
