/*
 * Shows skill icons for a reward across five sprite slots. Init hides every slot; a car reward
 * then shows only the first slot with the ability icon of a car record built from the reward's
 * param, while pet and other rewards leave all slots hidden.
 */
using UnityEngine;

public class ItemSkill : MonoBehaviour
{
    [SerializeField]
    private UISprite skill01;

    [SerializeField]
    private UISprite skill02;

    [SerializeField]
    private UISprite skill03;

    [SerializeField]
    private UISprite skill04;

    [SerializeField]
    private UISprite skill05;

    public void Init(DReward _reward)
    {
        this.Reset();
        switch (_reward.type)
        {
            case TYPE_REWARD.car:
            case TYPE_REWARD.carGatcha:
                this.SetSkill_Cubie(_reward.param);
                break;
            case TYPE_REWARD.pet:
            case TYPE_REWARD.petGatcha:
                this.SetSkill_Pet(_reward.param);
                break;
            default:
                this.Reset();
                break;
        }
    }

    private void SetSkill_Cubie(int _pid)
    {
        DCar dcar = new DCar(_pid, true);
        // Cars use skill01 only; slots two to five stay hidden from Reset.
        this.Set_SkillIcon(this.skill01, dcar.abIcon);
    }

    private void SetSkill_Pet(int _pid)
    {
    }

    /// <summary>
    /// The slot is activated before its sprite name is set, and the name must exist in the sprite's
    /// current atlas.
    /// </summary>
    private void Set_SkillIcon(UISprite sp, string skillIcon)
    {
        NGUITools.SetActive(sp.gameObject, true);
        sp.spriteName = skillIcon;
    }

    private void Reset()
    {
        NGUITools.SetActive(this.skill01.gameObject, false);
        NGUITools.SetActive(this.skill02.gameObject, false);
        NGUITools.SetActive(this.skill03.gameObject, false);
        NGUITools.SetActive(this.skill04.gameObject, false);
        NGUITools.SetActive(this.skill05.gameObject, false);
    }
}
