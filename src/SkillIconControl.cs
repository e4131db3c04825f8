/*
 * Lays out the skill icons in a grid, showing only those whose IsEnabled returns true. The layout
 * is rebuilt by Init and whenever CHANGE_MY_CUBIE_ON_UI or CHANGE_MY_PET_ON_UI fires; both
 * listeners live from Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;



public class SkillIconControl : MonoBehaviour
{
	#region Inspector variables

	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private List<SkillIconBase> skillIconList;
	
	#endregion



	#region public functions

	public void Init()
	{
		Set();
	}
	
	#endregion



	#region MonoBehaviour functions
	
	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCubie);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPet);
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCubie);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_MY_PET_ON_UI, OnChangeMyPet);
		}
	}

	#endregion



	#region private functions
	
	private void Set()
	{
		for (int i = 0; i < skillIconList.Count; i++)
		{
			if (skillIconList[i].IsEnabled())
			{
				NGUITools.SetActive(skillIconList[i].gameObject, true);
				skillIconList[i].Set();
				// Enabled icons are reparented under the grid with their scale reset to 1;
				// disabled ones are only hidden and keep their parent.
				AttachToGrid(skillIconList[i].transform);
			}
			else
			{
				NGUITools.SetActive(skillIconList[i].gameObject, false);
			}
		}

		// Repositioned after every icon is toggled, so the layout reflects the final active set.
		grid.Reposition();
	}

	private void AttachToGrid(Transform _target)
	{
		_target.parent = grid.transform;
		_target.localScale = Vector3.one;
	}
	
	#endregion



	#region Event Listener
	
	private void OnChangeMyCubie(EUIEvent _e)
	{
		Set();
	}
	
	private void OnChangeMyPet(EUIEvent _e)
	{
		Set();
	}

	#endregion
}
