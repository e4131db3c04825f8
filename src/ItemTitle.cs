/*
 * Sets a single title label to a reward's display name. Car and pet names are looked up from the
 * reward's param through CubieUtil, and other rewards use the name carried on the reward; the
 * public Init_ methods let callers set a title without a reward object.
 */
using UnityEngine;

public class ItemTitle : MonoBehaviour
{
    [SerializeField]
    private UILabel lblTitle;

    /// <summary>
    /// There is no reset step because every path overwrites the same label.
    /// </summary>
    public void Init(DReward _reward)
    {
        switch (_reward.type)
        {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                this.Init_Cubie(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                this.Init_Pet(_reward.param);
                break;
            default:
                this.SetName(_reward.name);
                break;
        }
    }

    public void Init_Cubie(int _pid)
    {
        this.SetName(CubieUtil.GetCubieName(_pid));
    }

    public void Init_Pet(int _pid)
    {
        this.SetName(CubieUtil.GetPetName(_pid));
    }

    public void Init_Item(string _name)
    {
        this.SetName(_name);
    }

    private void SetName(string _name)
    {
        this.lblTitle.text = _name;
    }
}
