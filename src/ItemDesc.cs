/*
 * Shows the description block for a reward in one of three layouts: car rewards, pet rewards, or
 * everything else. Init hides all three roots first, then the reward type picks one setter, which
 * turns its own root back on and fills its label, so only one layout is visible after each call.
 * Car and pet text comes from a record built from the reward's param, while other rewards use the
 * reward's own text and amount.
 */
using System;
using UnityEngine;

public class ItemDesc : MonoBehaviour
{
    [SerializeField]
    private GameObject descRoot_Cubie;

    [SerializeField]
    private UILabel lblDesc_Cubie;

    [SerializeField]
    private GameObject descRoot_Pet;

    [SerializeField]
    private UILabel lblDesc_Pet;

    [SerializeField]
    private GameObject descRoot_Item;

    [SerializeField]
    private UILabel lblDesc_Item;

    [SerializeField]
    private UILabel lblItemAmount;

    public void Init(DReward _reward)
    {
        this.Reset();
        switch (_reward.type)
        {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                this.SetDesc_Cubie(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                this.SetDesc_Pet(_reward.param);
                break;
            default:
                this.SetDesc_Item(_reward.desc, _reward.amount);
                break;
        }
    }

    private void SetDesc_Cubie(int _pid)
    {
        NGUITools.SetActive(this.descRoot_Cubie, true);
        DCar dcar = new DCar(_pid, true);
        // Newlines in the short text become spaces, so "Fast\nLight" shows as "Fast Light"; the
        // pet label below keeps its newlines.
        this.lblDesc_Cubie.text = dcar.descShort.Replace("\n", " ");
    }

    private void SetDesc_Pet(int _pid)
    {
        NGUITools.SetActive(this.descRoot_Pet, true);
        DPet dpet = new DPet(_pid, true);
        this.lblDesc_Pet.text = dpet.descShort;
    }

    private void SetDesc_Item(string _desc, int _amount)
    {
        NGUITools.SetActive(this.descRoot_Item, true);
        // Hidden first so an amount left from a previous reward does not stay visible when this
        // one has none.
        NGUITools.SetActive(this.lblItemAmount.gameObject, false);
        this.lblDesc_Item.text = _desc;
        // Only a positive amount is shown, formatted with group separators in the current culture:
        // 1500 becomes "+1,500" under English settings, and zero or a negative amount leaves the
        // label hidden.
        if (0 < _amount)
        {
            NGUITools.SetActive(this.lblItemAmount.gameObject, true);
            this.lblItemAmount.text = string.Format("+{0}", _amount.ToString("N0"));
        }
    }

    private void Reset()
    {
        NGUITools.SetActive(this.descRoot_Cubie, false);
        NGUITools.SetActive(this.descRoot_Pet, false);
        NGUITools.SetActive(this.descRoot_Item, false);
    }
}
