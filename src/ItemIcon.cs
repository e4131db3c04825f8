/*
 * Shows one of three type icons for a reward type: car and car gatcha share one icon, pet and pet
 * gatcha share another, and every other type falls to the item icon.
 */
using UnityEngine;

public class ItemIcon : MonoBehaviour
{
    [SerializeField]
    private GameObject icon_Cubie;

    [SerializeField]
    private GameObject icon_Pet;

    [SerializeField]
    private GameObject icon_Item;

    public void Init(TYPE_REWARD _type)
    {
        this.Reset();
        switch (_type)
        {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                NGUITools.SetActive(this.icon_Cubie, true);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                NGUITools.SetActive(this.icon_Pet, true);
                break;
            default:
                NGUITools.SetActive(this.icon_Item, true);
                break;
        }
    }

    /// <summary>
    /// Runs before the switch in Init so the icon from an earlier call is turned off and only the
    /// new one stays active.
    /// </summary>
    private void Reset()
    {
        NGUITools.SetActive(this.icon_Cubie, false);
        NGUITools.SetActive(this.icon_Pet, false);
        NGUITools.SetActive(this.icon_Item, false);
    }
}
