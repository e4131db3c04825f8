// The navigation bar a panel can add (prefab Scene/Panels/Bar/NavTL_CC): its back button closes the owner panel.
using UnityEngine;

public class BaseNav : MonoBehaviour
{
	[SerializeField] private UIButton btnBack = null;
	/// whether panels opened from the bar keep the owner in their history
	[System.NonSerialized] public bool historyWithMe;

	private BasePanel owner;

	public void Init(BasePanel _owner)
	{
		owner = _owner;
		EventDelegate.Set(btnBack.onClick, OnClick_Back);
	}

	void OnClick_Back()
	{
		owner.Close();
	}
}
