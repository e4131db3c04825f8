// The names of the player's cubie and pet on the ready screens.
using UnityEngine;

public class MyUnitName : MonoBehaviour
{
	[SerializeField] private UILabel lblCubie = null;
	[SerializeField] private UILabel lblPet = null;

	public void Init()
	{
		lblCubie.text = G.ME.car.name;
		lblPet.text = G.ME.pet.name;
	}
}
