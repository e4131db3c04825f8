/*
 * Fills the shared inventory panel with car entries for one collection group. GetInvenDataList
 * builds the group's cars from the car table, sorts them by order, wraps each in a Data entry
 * flagged with ownership and new status, and caches the list per group id. Data adapts a car
 * record to the entry interface the base panel reads. Close compares the car in use with
 * oldCharacterPID and raises a change event only when they differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelInvenCubie : PanelInvenBase
{
    /// <summary>
    /// Wraps one car record; collectionLevel and the has and isNew flags are inherited entry state.
    /// </summary>
    public class Data : PanelInvenBase.DataBase
    {
        public DCar cubieData;

        public override int GetPID()
        {
            return this.cubieData.pid;
        }

        public override int GetMID()
        {
            return this.cubieData.mid;
        }

        public override int GetGID()
        {
            return this.cubieData.group;
        }

        public override int GetGrade()
        {
            return this.cubieData.grade;
        }

        public override string GetName()
        {
            return this.cubieData.name;
        }

        public override string GetDetailInfo()
        {
            return this.cubieData.descShort;
        }

        public override string GetDescGet()
        {
            return this.cubieData.descGet;
        }

        public override RowCollection GetCollectionInfo()
        {
            return Singleton<TableCar>.instance.GetCollection(this.cubieData.group);
        }

        /// <summary>
        /// Picks the collection skill row for this car's group at the entry's inherited
        /// collectionLevel.
        /// </summary>
        public override RowCollectionSkill GetCollectionSkillInfo()
        {
            return Singleton<TableCar>.instance.GetCollectionSkill(this.cubieData.group, this.collectionLevel);
        }

        public override bool IsPlaying()
        {
            // True when this entry's pid matches the car the player currently uses.
            return this.GetPID() == G.ME.car.pid;
        }

        public override bool IsReward()
        {
            return this.cubieData.isReward;
        }

        public override TYPE_REWARD GetRewardType()
        {
            return TYPE_REWARD.car;
        }

        public override string GetUniqueSkillDesc()
        {
            return this.cubieData.descLong;
        }

        public override string GetUniqueSkillIconName()
        {
            return this.cubieData.abIcon;
        }
    }

    public override void CheckTutorial()
    {
        // Uses equality, so the guide is checked while exactly two cars are owned and no longer
        // once a third is bought.
        if (G.ME.purchasedCarList.Count == 2)
        {
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideMyCubie);
        }
    }

    public override void CheckTutorialCollection()
    {
        // Unlike CheckTutorial, any count of two or more qualifies.
        if (G.ME.purchasedCarList.Count >= 2)
        {
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideCubieCollection);
        }
    }

    public override void Close()
    {
        // If the car in use differs from the one recorded in oldCharacterPID, listeners hear of
        // the change before the base close runs.
        if (this.oldCharacterPID != G.ME.car.pid)
        {
            G.ED.DispatchEvent<EUIEvent>(EventCreator.ChangedCPE(CreateParam.TYPE_CPE.CAR));
        }
        base.Close();
    }

    public override List<PanelInvenBase.DataBase> GetInvenDataList(int _gid)
    {
        // Asking again for the current group returns the cached list unchanged, so has and isNew
        // are not refreshed until a different group is requested.
        if (_gid == this.curGID)
        {
            return this.invenDataList;
        }
        // curGID is updated before building; GetCollectionRewardParam reads it for the reward
        // request.
        this.curGID = _gid;
        this.invenDataList = new List<PanelInvenBase.DataBase>();
        List<DCar> cubieDataList = this.GetCubieDataList(_gid);
        PanelInvenCubie.Data data = null;
        for (int i = 0; i < cubieDataList.Count; i++)
        {
            data = new PanelInvenCubie.Data();
            // Owned when the pid appears in the player's purchased car list.
            data.has = this.HasCubie(cubieDataList[i].pid);
            data.cubieData = cubieDataList[i];
            // isNew mirrors a stored key per pid; RemoveNew deletes that key.
            data.isNew = UserStorage.HasKey_NewCars(cubieDataList[i].pid);
            this.invenDataList.Add(data);
        }
        // Called once the list holds every entry of the group.
        this.SetCollectionLevelData();
        return this.invenDataList;
    }

    protected override int GetCurCharacterPID()
    {
        return G.ME.car.pid;
    }

    protected override DRequestParam GetCollectionRewardParam()
    {
        // cpe is 1 here and 2 in the pet panel; gid is the group most recently built.
        return new DRequestParam
        {
            {
                "cpe",
                1
            },
            {
                "gid",
                this.curGID
            }
        };
    }

    protected override void RemoveNew(int _pid)
    {
        UserStorage.DelKey_NewCars(_pid);
    }

    private bool HasCubie(int _pid)
    {
        // FindIndex gives -1 when no car matches, so any other index means the car is owned.
        return -1 != G.ME.purchasedCarList.FindIndex((DCar e) => e.pid == _pid);
    }

    private List<DCar> GetCubieDataList(int _gid)
    {
        List<DCar> list = new List<DCar>();
        RowCollection collection = Singleton<TableCar>.instance.GetCollection(_gid);
        for (int i = 0; i < collection.units.Length; i++)
        {
            // Each unit id in the group's row becomes one car record; InjectInfo then fills the
            // whole list in one call before sorting.
            DCar item = new DCar(collection.units[i], false);
            list.Add(item);
        }
        Singleton<TableCar>.instance.InjectInfo(list);
        this.SortCubieDataList(list);
        return list;
    }

    private void SortCubieDataList(List<DCar> _dataList)
    {
        // Ascending by order: order 3 sorts before 7 because 3 - 7 is negative. List.Sort is not
        // stable, so cars with equal order may appear in any arrangement.
        _dataList.Sort((DCar _a, DCar _b) => _a.order - _b.order);
    }
}
