/*
 * Opens the pet inventory popup when btnPet is clicked and initialises it with G.ME.pet.group and
 * a true flag.
 */
using UnityEngine;



public class PetShopLinkButton : MonoBehaviour
{
	#region Inspector variables
	
	[SerializeField]
	private UIButton btnPet;

	#endregion



	#region MonoBehaviour functions

	private void Awake()
	{
		// EventDelegate.Set replaces any delegates already on onClick, so OnClick_Pet is the only
		// handler.
		EventDelegate.Set(btnPet.onClick, OnClick_Pet);
	}

	#endregion



	#region private functions
	
	private void OnClick_Pet()
	{
		PanelInvenPet panelInvenPet = PopupControl.OpenPopup(TYPE_POPUP.invenPet, gameObject) as PanelInvenPet;
		panelInvenPet.Init(G.ME.pet.group, true);
	}
	
	#endregion
}
