// A list shown one page at a time: a fixed number of cells in a grid, refilled from the data for the
// page, with first/prev/next/last buttons and a page label.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Init must run first: it stores the data list that GetPageCount and SetPage read, and it binds
/// the buttons.
/// </summary>
public abstract class PageViewBase : MonoBehaviour
{
	[SerializeField] private int itemCountPerPage = 5;
	[SerializeField] private UIGrid grid = null;
	[SerializeField] private UIButton btnFirst = null;
	[SerializeField] private UIButton btnPrev = null;
	[SerializeField] private UIButton btnNext = null;
	[SerializeField] private UIButton btnLast = null;
	[SerializeField] private UILabel lblPage = null;

	protected List<PageViewItemBase> itemList = new List<PageViewItemBase>();
	protected List<PageViewItemBase.DataBase> itemDataList = null;

	private int curPage = 0;

	protected void Init(string _itemPrefabPath, List<PageViewItemBase.DataBase> _itemDataList)
	{
		CheckField();
		itemDataList = _itemDataList;
		EventDelegate.Set(btnFirst.onClick, OnClick_FirstPage);
		EventDelegate.Set(btnPrev.onClick, () => { SetPage(curPage - 1); });
		EventDelegate.Set(btnNext.onClick, () => { SetPage(curPage + 1); });
		EventDelegate.Set(btnLast.onClick, () => { SetPage(GetPageCount() - 1); });

		// Cells are created only on the first Init, so a later Init reuses the same cells with new
		// data and shows its first page.
		if (0 == itemList.Count)
		{
			GameObject _prefab = ResourceUtil.Load<GameObject>(_itemPrefabPath);
			for (int i = 0; i < itemCountPerPage; i++)
			{
				// Each cell is a child of the grid and is expected to carry a PageViewItemBase on
				// its root, since SetPage calls it.
				itemList.Add(NGUITools.AddChild(grid.gameObject, _prefab).GetComponent<PageViewItemBase>());
			}
		}
		OnClick_FirstPage();
	}

	protected virtual void CheckField()
	{
		// Only logs; Init goes on.
		if (null == grid) { Debug.LogError("grid is null"); }
	}

	protected virtual void UpdatePageButtons()
	{
		// Zero-based index of the last page; the label adds one to both numbers.
		int _last = GetPageCount() - 1;
		btnFirst.isEnabled = 0 < curPage;
		btnPrev.isEnabled = 0 < curPage;
		btnNext.isEnabled = curPage < _last;
		btnLast.isEnabled = curPage < _last;
		lblPage.text = string.Format("{0} / {1}", curPage + 1, _last + 1);
	}

	protected void OnClick_FirstPage()
	{
		SetPage(0);
	}

	/// <summary>
	/// Refills the shown page, e.g. after the data was sorted.
	/// </summary>
	protected void UpdateCurPage()
	{
		SetPage(curPage);
	}

	int GetPageCount()
	{
		// Ceiling division with a floor of one page: 12 items at 5 per page give (12 + 4) / 5 = 3
		// pages, and an empty list still gives 1, shown as "1 / 1".
		return Mathf.Max(1, (itemDataList.Count + itemCountPerPage - 1) / itemCountPerPage);
	}

	void SetPage(int _page)
	{
		// The clamp lets Prev on the first page or Next on the last page pass an out-of-range page
		// safely.
		curPage = Mathf.Clamp(_page, 0, GetPageCount() - 1);
		for (int i = 0; i < itemList.Count; i++)
		{
			// On page 2 with 5 per page, cell 3 shows item 13; with 12 items that cell is hidden.
			int _index = curPage * itemCountPerPage + i;
			bool _has = _index < itemDataList.Count;
			itemList[i].gameObject.SetActive(_has);
			if (_has)
			{
				itemList[i].SetData(itemDataList[_index]);
			}
		}
		// The grid is laid out again after cells were shown or hidden.
		grid.Reposition();
		UpdatePageButtons();
	}
}
