/*
 * Lights one grade marker from a serialized list to match a reward. Init clears every marker, then
 * car and pet rewards look up the grade on a record built from the param, while every other reward
 * lights the first marker.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGrade : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> gradeList;

    public void Init(DReward _reward)
    {
        this.Reset();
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
                this.Init_Item();
                break;
        }
    }

    private void Init_Cubie(int _pid)
    {
        DCar dcar = new DCar(_pid, true);
        this.SetGrade(dcar.grade);
    }

    private void Init_Pet(int _pid)
    {
        DPet dpet = new DPet(_pid, true);
        this.SetGrade(dpet.grade);
    }

    private void Init_Item()
    {
        NGUITools.SetActive(this.gradeList[0], true);
    }

    private void SetGrade(int _grade)
    {
        // Grades are 1-based and the list is 0-based: grade 3 lights gradeList[2]. A grade of 0,
        // or one above the list's count, falls outside the list and the indexer throws.
        int index = _grade - 1;
        NGUITools.SetActive(this.gradeList[index], true);
    }

    private void Reset()
    {
        for (int i = 0; i < this.gradeList.Count; i++)
        {
            NGUITools.SetActive(this.gradeList[i], false);
        }
    }
}
