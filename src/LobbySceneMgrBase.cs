/*
 * Base for each lobby scene's manager. It keeps the direct children of a model parent as a list
 * that is shown or hidden together.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LobbySceneMgrBase : MonoBehaviour {
	protected GameObject sceneDummyModel;
	private List<GameObject> sceneModelList;

	/// <summary>
	/// The base ignores _isDummy and enables every model; SetSceneModel must have run first.
	/// </summary>
	public virtual void ShowModel(bool _isDummy) {
		for (int i = 0; i < sceneModelList.Count; i++) {
			sceneModelList[i].SetActive(true);
		}
	}

	public void HideAllModel() {
		if (sceneModelList == null) return;
		for (int i = 0; i < sceneModelList.Count; i++) {
			sceneModelList[i].SetActive(false);
		}
	}

	public void SetSceneModel(Transform _parent) {
		if (!sceneModelList.IsNullOrEmpty()) { 
			sceneModelList.Clear();
		}
		sceneModelList = new List<GameObject>();
		for (int i = 0; i < _parent.transform.childCount; i++) {
			sceneModelList.Add(_parent.transform.GetChild(i).gameObject);
		}
	}

	public abstract void SetActive(bool _enabled);
}
