/*
 * Switches between tab pages. Clicking tab i hides every page and restores every tab button, then
 * shows page i with its pressed object in place of its button, and reports i through onClickTab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



public class TabView : MonoBehaviour
{
	#region Inspector variables

	[SerializeField]
	private List<TabInfo> tabInfoList;

	#endregion



	#region Member variables

	/// <summary>
	/// Starts as an empty delegate so the call in Click_Tab works with no subscriber.
	/// </summary>
	public System.Action<int> onClickTab = delegate(int _tabIndex) { return; };

	#endregion



	#region public functions
	
	public void Click_Tab(int _index)
	{
		for (int i = 0; i < tabInfoList.Count; i++)
		{
			SetTabBtnState(tabInfoList[i], false);
			tabInfoList[i].tabView.SetActive(false);
		}

		SetTabBtnState(tabInfoList[_index], true);
		tabInfoList[_index].tabView.SetActive(true);

		onClickTab(_index);
	}
	
	#endregion
	
	
	
	#region MonoBehaviour functions
	
	private void Awake()
	{
		for (int i = 0; i < tabInfoList.Count; i++)
		{
			// Copied per iteration so each lambda captures its own index rather than the shared
			// loop variable.
			int index = i;

			EventDelegate.Set(tabInfoList[i].tabButton.onClick, () =>
			{
				Click_Tab(index);
			});
		}
	}
	
	#endregion



	#region private functions

	private void SetTabBtnState(TabInfo _tabInfo, bool _pressed)
	{
		_tabInfo.tabButton.gameObject.SetActive(!_pressed);
		_tabInfo.pressedTabObject.SetActive(_pressed);
	}

	#endregion
	
	
	
	#region inner class
	
	[System.Serializable]
	public class TabInfo
	{
		public UIButton tabButton;
		public GameObject pressedTabObject;
		public GameObject tabView;
	}
	
	#endregion
}
