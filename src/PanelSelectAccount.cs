/*
 * Lists saved accounts as ItemAccount rows in a grid. It closes itself before handing the chosen
 * account to the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelSelectAccount : BasePanel
{
	public UIGrid widGrid;

	private Action<DAccount> onSelect;

	protected override void InitPanel()
	{
		base.autoStartTween = false;
		base.InitPanel();
	}

	/// <summary>
	/// Row order is the current account, then accounts not marked isNew, then the isNew ones, each
	/// group in reverse list order. The non-new pass removes its rows from the caller's list, so
	/// that list is changed in place. Example: [A new, B, C] with current B gives rows B, C, A and
	/// leaves the list as [A, B]. Accounts are matched by reference.
	/// </summary>
	public void Init(DAccount _current, List<DAccount> _accounts, Action<DAccount> _onSelect)
	{
		this.onSelect = _onSelect;
		if (_current != null)
		{
			this.CreateItem(_current, true);
		}
		for (int i = _accounts.Count - 1; i > -1; i--)
		{
			if (!((object)_accounts[i] == (object)_current))
			{
				if (!_accounts[i].isNew)
				{
					this.CreateItem(_accounts[i], false);
					_accounts.RemoveAt(i);
				}
			}
		}
		for (int j = _accounts.Count - 1; j > -1; j--)
		{
			if (!((object)_accounts[j] == (object)_current))
			{
				this.CreateItem(_accounts[j], false);
			}
		}
		base.StartTweenDelay(new Action(delegate
		{
		}));
	}

	private void CreateItem(DAccount _account, bool _isCurrent)
	{
		GameObject original = Resources.Load<GameObject>("Scene/PanelItems/ItemAccount");
		GameObject gameObject = NGUITools.AddChild(this.widGrid.gameObject, original);
		ItemAccount component = gameObject.GetComponent<ItemAccount>();
		component.Init(_account, _isCurrent);
		EventDelegate.Set(component.btnSelect.onClick, delegate()
		{
			this.OnSelect(_account);
		});
	}

	private void OnSelect(DAccount _account)
	{
		base.DestroyWithoutTween();
		this.onSelect(_account);
	}
}
