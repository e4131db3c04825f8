/*
 * Tracks the scene's UIRoot and carries selected children over when it changes. Init picks a root,
 * the first found when none is held and later any other than the current one, and adds a
 * DontDestroy component to it. If the chosen root differs from the held one, the old root's
 * children carrying DontDestroy move under the new root with their local position and scale kept,
 * and the old root is destroyed at once.
 */
using UnityEngine;
using System.Collections.Generic;



public class UIRootManager : SingletonMB<UIRootManager>
{
	#region Member variables

	private UIRoot uiRoot;

	#endregion



	#region public functions

	public void Init()
	{
		uiRoot = FindUIRoot();
	}

	#endregion



	#region private functions

	private UIRoot FindUIRoot()
	{
		UIRoot newUIRoot = FindNewUIRoot();
		
		if (null != uiRoot && newUIRoot != uiRoot)
		{
			List<DontDestroy> dontDestroyObjects = FindDontDestroyObjects(uiRoot);
			if (null != newUIRoot)
			{
				AttachDontDestroyObjects(dontDestroyObjects, newUIRoot);
			}

			uiRoot.name = "Old UI Root";
			DestroyImmediate(uiRoot.gameObject);
		}

		return newUIRoot;
	}

	private UIRoot FindNewUIRoot()
	{
		List<UIRoot> uiRootList = new List<UIRoot>(FindObjectsOfType<UIRoot>());
		if (uiRootList.IsNullOrEmpty())
		{
			return null;
		}
		
		UIRoot curUIRoot = null;
		if (null == uiRoot)
		{
			curUIRoot = uiRootList[0];
		}
		else
		{
			int newUIRootIndex = uiRootList.FindIndex(e => e != uiRoot);
			if (-1 == newUIRootIndex)
			{
				Debug.LogError("There is no new UIRoot in cur scene");
				// If every root found is the current one, it is returned, so FindUIRoot sees no
				// change and keeps it.
				return uiRoot;
			}
			
			curUIRoot = uiRootList[newUIRootIndex];
		}

		curUIRoot.gameObject.AddComponent<DontDestroy>();
		
		return curUIRoot;
	}

	private List<DontDestroy> FindDontDestroyObjects(UIRoot _uiRoot)
	{
		List<DontDestroy> dontDestroyObjects = new List<DontDestroy>();
		
		DontDestroy dontDestroy = null;
		for (int i = 0; i < _uiRoot.transform.childCount; i++)
		{
			dontDestroy = uiRoot.transform.GetChild(i).GetComponent<DontDestroy>();
			if (null != dontDestroy)
			{
				dontDestroyObjects.Add(dontDestroy);
			}
		}

		return dontDestroyObjects;
	}

	private void AttachDontDestroyObjects(List<DontDestroy> _dontDestroyObjects, UIRoot _uiRoot)
	{
		Vector3 originalPosition = Vector3.zero;
		Vector3 originalScale = Vector3.one;
		
		for (int i = 0; i < _dontDestroyObjects.Count; i++)
		{
			originalPosition = _dontDestroyObjects[i].transform.localPosition;
			originalScale = _dontDestroyObjects[i].transform.localScale;

			// Setting parent keeps world placement by rewriting the local transform, so the saved
			// local position and scale are restored afterwards.
			_dontDestroyObjects[i].transform.parent = _uiRoot.transform;
			_dontDestroyObjects[i].transform.localPosition = originalPosition;
			_dontDestroyObjects[i].transform.localScale = originalScale;
		}
	}
	
	#endregion
}
