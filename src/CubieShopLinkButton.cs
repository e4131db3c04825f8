/*
 * Opens the cubie inventory popup when the button is pressed, and initialises it with the player's
 * current car group and a true flag.
 */
using UnityEngine;

public class CubieShopLinkButton : MonoBehaviour
{
	[SerializeField]
	private UIButton btnCubie;

	private void Awake()
	{
		EventDelegate.Set(btnCubie.onClick, OnClick_Cubie);
	}

	private void OnClick_Cubie()
	{
		PanelInvenCubie panelInvenCubie = PopupControl.OpenPopup(TYPE_POPUP.invenCubie, base.gameObject) as PanelInvenCubie;
		panelInvenCubie.Init(G.ME.car.group, true);
	}
}
