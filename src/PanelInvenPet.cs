/*
 * Fills the shared inventory panel with pet entries for one collection group, mirroring the car
 * panel. GetInvenDataList builds the group's pets from the pet table, sorts them by order, wraps
 * each in a Data entry flagged with ownership and new status, and caches the list per group id.
 * Data adapts a pet record to the base entry interface. Close compares the pet in use with
 * oldCharacterPID and raises a change event only when they differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelInvenPet : PanelInvenBase
{
    /// <summary>
    /// Wraps one pet record; unlike the car entry it does not override the unique skill text or
    /// icon.
    /// </summary>
    public class Data : PanelInvenBase.DataBase
    {
        public DPet petData;

        public override int GetPID()
        {
            return this.petData.pid;
        }

        public override int GetMID()
        {
            return this.petData.mid;
        }

        public override int GetGID()
        {
            return this.petData.group;
        }

        public override int GetGrade()
        {
            return this.petData.grade;
        }

        public override string GetName()
        {
            return this.petData.name;
        }

        public override string GetDetailInfo()
        {
            return this.petData.descShort;
        }

        public override string GetDescGet()
        {
            return this.petData.descGet;
        }

        public override RowCollection GetCollectionInfo()
        {
            return Singleton<TablePet>.instance.GetCollection(this.petData.group);
        }

        public override RowCollectionSkill GetCollectionSkillInfo()
        {
            // Collection skill row for this pet's group at the entry's inherited collectionLevel.
            return Singleton<TablePet>.instance.GetCollectionSkill(this.petData.group, this.collectionLevel);
        }

        public override bool IsPlaying()
        {
            // True when this entry's pid matches the pet the player currently uses.
            return this.GetPID() == G.ME.pet.pid;
        }

        public override bool IsReward()
        {
            return this.petData.isReward;
        }

        public override TYPE_REWARD GetRewardType()
        {
            return TYPE_REWARD.pet;
        }
    }

    public override void CheckTutorial()
    {
        // Only an owned count of exactly two triggers the check; three or more pets skip it.
        if (G.ME.purchasedPetList.Count == 2)
        {
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideMyPet);
        }
    }

    public override void CheckTutorialCollection()
    {
        // Any count of two or more qualifies here.
        if (G.ME.purchasedPetList.Count >= 2)
        {
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideCupetCollection);
        }
    }

    public override void Close()
    {
        // A changed pet selection is announced before the base close runs.
        if (this.oldCharacterPID != G.ME.pet.pid)
        {
            G.ED.DispatchEvent<EUIEvent>(EventCreator.ChangedCPE(CreateParam.TYPE_CPE.PET));
        }
        base.Close();
    }

    public override List<PanelInvenBase.DataBase> GetInvenDataList(int _gid)
    {
        // Same group as last time returns the cached list as is, with has and isNew flags
        // unrefreshed.
        if (_gid == this.curGID)
        {
            return this.invenDataList;
        }
        // Stored first so the collection reward request uses this group.
        this.curGID = _gid;
        this.invenDataList = new List<PanelInvenBase.DataBase>();
        List<DPet> petDataList = this.GetPetDataList(_gid);
        PanelInvenPet.Data data = null;
        for (int i = 0; i < petDataList.Count; i++)
        {
            data = new PanelInvenPet.Data();
            // Owned when the pid is in the player's purchased pet list.
            data.has = this.HasPet(petDataList[i].pid);
            data.petData = petDataList[i];
            // isNew mirrors a stored per-pid key that RemoveNew deletes.
            data.isNew = UserStorage.HasKey_NewPets(petDataList[i].pid);
            this.invenDataList.Add(data);
        }
        // Runs after every pet entry of the group is in the list.
        this.SetCollectionLevelData();
        return this.invenDataList;
    }

    protected override int GetCurCharacterPID()
    {
        return G.ME.pet.pid;
    }

    protected override DRequestParam GetCollectionRewardParam()
    {
        // cpe is 2 for pets and 1 in the car panel; gid is the last built group.
        return new DRequestParam
        {
            {
                "cpe",
                2
            },
            {
                "gid",
                this.curGID
            }
        };
    }

    protected override void RemoveNew(int _pid)
    {
        UserStorage.DelKey_NewPets(_pid);
    }

    private bool HasPet(int _pid)
    {
        // Any index other than -1 means a purchased pet has this pid.
        return -1 != G.ME.purchasedPetList.FindIndex((DPet e) => e.pid == _pid);
    }

    private List<DPet> GetPetDataList(int _gid)
    {
        List<DPet> list = new List<DPet>();
        RowCollection collection = Singleton<TablePet>.instance.GetCollection(_gid);
        for (int i = 0; i < collection.units.Length; i++)
        {
            // One pet record per unit id in the group's row, all filled by a single InjectInfo
            // call before sorting.
            DPet item = new DPet(collection.units[i], false);
            list.Add(item);
        }
        Singleton<TablePet>.instance.InjectInfo(list);
        this.SortPetDataList(list);
        return list;
    }

    private void SortPetDataList(List<DPet> _dataList)
    {
        // Ascending by order, so order 2 comes before 5; the sort is not stable, so ties may land
        // in any arrangement.
        _dataList.Sort((DPet _a, DPet _b) => _a.order - _b.order);
    }
}
