/*
 * Builds a collection screen from a collection table: groups of characters and pets, each closed
 * by a completion reward item, shown as thumbnails and as a detail view that a move tween slides
 * between. InitCollectionInfo turns table rows into sorted CollectionGroup objects, passes them to
 * the thumbnail view and fills the owned/total counter. Thumbnail, prev and next events set
 * curThumbnailIndex and curGroupData, which the reward button then uses to request that group's
 * reward. On success the reward item is marked owned and a reward popup opens; closing it
 * refreshes the counter, the thumbnail and the detail view. Event listeners are added in InitPanel
 * and removed in OnDestroy.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PanelCollection : BasePanel
{
    /// <summary>
    /// Declaration order matters: CollectionGroup.Sort compares the numeric values, so characters
    /// (0) sort before pets (1), and both sort before the two completion-reward types.
    /// </summary>
    public enum CollectionItemType
    {
        Character,
        Pet,
        CompleteCharGacha,
        CompletePetGacha,
    }

    /// <summary>
    /// Results of CollectionGroup.GetCollectionState, which drive the reward button and the owned
    /// count.
    /// </summary>
    public enum CollectionState
    {
        Incomplete,
        Reward,
        Complete,

        Count,
        None = -1,
    }

    /// <summary>
    /// One entry of a group, built from a character or pet record; the two completion types mark
    /// the group's reward entry.
    /// </summary>
    public class CollectionItemData
    {
        public int mid;

        public string name;
        public string nick;
        public string desc;
        /// <summary>
        /// True when the player's purchased list holds this entry's pid; for a reward entry it is
        /// also set to true once the reward request succeeds.
        /// </summary>
        public bool has;

        public int order;
        public int grade;

        public CollectionItemType type;

        public CollectionItemData()
        {

        }

        /// <summary>
        /// Tells the reward entry apart from ordinary entries, so GetCollectionState can tell that
        /// only the reward is missing.
        /// </summary>
        public bool IsRewardItem()
        {
            return CollectionItemType.CompleteCharGacha == type
            || CollectionItemType.CompletePetGacha == type;
        }
    }

    /// <summary>
    /// All entries whose table rows share one gid; rows with the same gid merge into one group, and
    /// each row appends its reward entry after its items.
    /// </summary>
    public class CollectionGroup
    {
        public int groupID;
        public string desc = string.Empty;
        public List<CollectionItemData> dataGroup;
        public bool focus;

        public CollectionGroup(int _groupID, string _desc)
        {
            groupID = _groupID;
            desc = _desc;
            dataGroup = new List<CollectionItemData>();
        }

        public void Add(CollectionItemData _data)
        {
            dataGroup.Add(_data);
        }

        /// <summary>
        /// Returns the first entry whose type is either completion-reward type; OnComplete_Reward
        /// uses it to mark the reward as owned.
        /// </summary>
        public CollectionItemData GetCompleteGachaData()
        {
            int index = dataGroup.FindIndex(e => e.type == CollectionItemType.CompleteCharGacha ||
                    e.type == CollectionItemType.CompletePetGacha);

            return dataGroup[index];
        }

        /// <summary>
        /// Counts the entries not owned: none missing gives Complete, exactly one missing that is
        /// the reward gives Reward, anything else gives Incomplete. Example: five characters owned
        /// and the reward not owned gives Reward; one character missing gives Incomplete even if
        /// the reward is owned.
        /// </summary>
        public CollectionState GetCollectionState()
        {
            List<CollectionItemData> noneHasItem = dataGroup.FindAll(e => !e.has);

            if (0 == noneHasItem.Count)
            {
                return CollectionState.Complete;
            }

            if (1 == noneHasItem.Count && noneHasItem[0].IsRewardItem())
            {
                return CollectionState.Reward;
            }

            return CollectionState.Incomplete;
        }

        public int GetTotalNum()
        {
            return dataGroup.Count;
        }

        /// <summary>
        /// In the Reward state total minus one equals the owned count, because only the reward is
        /// missing; for 5 items plus a reward, all 5 owned, this returns 6 - 1 = 5. Otherwise owned
        /// entries are counted directly.
        /// </summary>
        public int GetHasNum()
        {
            int num = 0;

            CollectionState state = GetCollectionState();
            if (CollectionState.Complete == state)
            {
                num = GetTotalNum();
            }
            else if (CollectionState.Reward == state)
            {
                num = GetTotalNum() - 1;
            }
            else
            {
                num = dataGroup.FindAll(e => true == e.has).Count;
            }

            return num;
        }

        /// <summary>
        /// Orders by type first, then by the table's order value within a type. Example: pet(order
        /// 1), character(order 2), character(order 1) becomes character 1, character 2, pet 1, with
        /// the reward entry last.
        /// </summary>
        public void Sort()
        {
            dataGroup.Sort((CollectionItemData a, CollectionItemData b) =>
            {
                if (a.type == b.type)
                {
                    return a.order - b.order;
                }

                return (int)a.type - (int)b.type;
            });
        }
    }

    [SerializeField]
    private UILabel lblCollectionTitle;

    [SerializeField]
    private UILabel lblItemNum;

    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UIButton btnGotoThumbnail;

    [SerializeField]
    private Transform rewardDesc;

    [SerializeField]
    private UIButton btnReward;

    [SerializeField]
    private GameObject rewardRoot;

    [SerializeField]
    private TweenPosition moveTween;

    [SerializeField]
    private CollectionThumbnailView thumbnailView;

    [SerializeField]
    private CollectionObjNameTag nameTag;

    [SerializeField]
    private CollectionCharacterView characterView;

    private Dictionary<int, ItemCollection> items;
    private List<CollectionGroup> itemDataList;

    /// <summary>
    /// Index into itemDataList of the group on show; -1 until a thumbnail is chosen. Next from -1
    /// goes to 0 and prev goes to the last group.
    /// </summary>
    private int curThumbnailIndex = -1;
    /// <summary>
    /// Null until SetCurCollection runs; the reward request and its callbacks read the group from
    /// here.
    /// </summary>
    private CollectionGroup curGroupData;

    public override void Close()
    {
        DestroyWithTween();
    }

    /// <summary>
    /// Removes the dispatcher listeners added in InitPanel so the global dispatcher stops calling
    /// into this destroyed panel.
    /// </summary>
    private void OnDestroy()
    {
        RemoveListeners();
    }

    /// <summary>
    /// The reward button root is shown only when the group's sole missing entry is its reward.
    /// </summary>
    private void SetRewardBtnActive(CollectionGroup _data)
    {
        CollectionState state = _data.GetCollectionState();
        if (CollectionState.Reward == state)
        {
            NGUITools.SetActive(rewardRoot, true);
        }
        else
        {
            NGUITools.SetActive(rewardRoot, false);
        }
    }

    /// <summary>
    /// Shows the reward description unless the group is already Complete.
    /// </summary>
    private void SetRewardDesc(CollectionState _state)
    {
        if (CollectionState.Complete == _state)
        {
            rewardDesc.gameObject.SetActive(false);
            return;
        }

        rewardDesc.gameObject.SetActive(true);
    }

    /// <summary>
    /// autoStartTween is cleared before base.InitPanel so the open tween waits for StartTweenDelay.
    /// The move tween is reset to its start and disabled, so it runs only when GotoThumbnail or
    /// GotoCharacterView enables it.
    /// </summary>
    protected override void InitPanel()
    {
        autoStartTween = false;
        moveTween.ResetToBeginning();
        moveTween.enabled = false;

        // When a slide ends, OnFinishMoveTween lifts the input block that the slide put up.
        EventDelegate.Set(moveTween.onFinished, OnFinishMoveTween);

        AddListeners();
        // 이벤트 핸들러 초기화
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnReward.onClick, OnClick_Reward);
        EventDelegate.Set(btnGotoThumbnail.onClick, GotoThumbnail);

        lblCollectionTitle.text = string.Empty;
        lblItemNum.text = string.Empty;

        nameTag.Init();

        // Data is built here, before base.InitPanel and before the open tween starts.
        InitCollectionInfo();

        base.InitPanel();

        // Starts the open tween; no extra work is done once it begins.
        StartTweenDelay(() =>
        {
        });
    }

    /// <summary>
    /// These three dispatcher events carry the thumbnail index clicks that select the group on
    /// show.
    /// </summary>
    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_THUMBNAIL, OnClickCollectionThumbnail);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_PREV, OnClickCollectionPrev);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_NEXT, OnClickCollectionNext);
    }

    private void RemoveListeners()
    {
        // Removal is skipped when the global dispatcher is not set.
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_THUMBNAIL, OnClickCollectionThumbnail);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_PREV, OnClickCollectionPrev);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_NEXT, OnClickCollectionNext);
        }
    }

    /// <summary>
    /// Character entry: has is true when purchasedCarList holds an entry with the same pid. nick is
    /// not set here, so it stays null.
    /// </summary>
    private CollectionItemData ConvertCubieInfoToItemData(DCar _cubieInfo)
    {
        CollectionItemData data = new CollectionItemData();

        data.mid = _cubieInfo.mid;
        data.name = _cubieInfo.name;
        data.desc = _cubieInfo.descLong;
        data.has = -1 != G.ME.purchasedCarList.FindIndex(e => e.pid == _cubieInfo.pid);
        data.order = _cubieInfo.order;
        data.grade = _cubieInfo.grade;
        data.type = CollectionItemType.Character;

        return data;
    }

    /// <summary>
    /// Pet entry, the same as the character one but with nick taken from descShort and ownership
    /// checked against purchasedPetList.
    /// </summary>
    private CollectionItemData ConvertPetInfoToItemData(DPet _petInfo)
    {
        CollectionItemData data = new CollectionItemData()
        {
            mid = _petInfo.mid,
            name = _petInfo.name,
            nick = _petInfo.descShort,
            desc = _petInfo.descLong,
            has = -1 != G.ME.purchasedPetList.FindIndex(e => e.pid == _petInfo.pid),
            order = _petInfo.order,
            grade = _petInfo.grade,
            type = CollectionItemType.Pet
        };

        return data;
    }

    /// <summary>
    /// Builds 20 lists of five copies of their own index; list 3 is [3, 3, 3, 3, 3].
    /// </summary>
    private List<List<int>> GetData()
    {
        List<List<int>> dataSet = new List<List<int>>();

        for (int i = 0; i < 20; ++i)
        {
            List<int> data = new List<int>();
            for (int j = 0; j < 5; ++j)
            {
                data.Add(i);
            }

            dataSet.Add(data);
        }

        return dataSet;
    }

    /// <summary>
    /// Sums totals and owned counts over every group. Example: one group of 6 in the Reward state
    /// (5) and one of 6 with 2 owned gives "7 / 12".
    /// </summary>
    private void SetItemNumInfo()
    {
        int total = 0;
        int has = 0;

        for (int i = 0; i < itemDataList.Count; ++i)
        {
            total += itemDataList[i].GetTotalNum();
            has += itemDataList[i].GetHasNum();
        }

        string msg = string.Format("{0} / {1}", has, total);
        lblItemNum.text = msg;
    }

    /// <summary>
    /// Each table row has five id/ut slot pairs and a reward. A ut of 0 skips the slot, 1 makes a
    /// character and any other value makes a pet. Afterwards the groups are ordered by gid and the
    /// items within each group are sorted.
    /// </summary>
    private void InitCollectionInfo()
    {
        Dictionary<int, CollectionGroup> groupTable = new Dictionary<int, CollectionGroup>();

        for (int i = 0; i < Singleton<TableCollection>.instance.items.Count; ++i)
        {
            List<int> itemIDs = new List<int>();
            itemIDs.Add(Singleton<TableCollection>.instance.items[i].id1);
            itemIDs.Add(Singleton<TableCollection>.instance.items[i].id2);
            itemIDs.Add(Singleton<TableCollection>.instance.items[i].id3);
            itemIDs.Add(Singleton<TableCollection>.instance.items[i].id4);
            itemIDs.Add(Singleton<TableCollection>.instance.items[i].id5);

            List<int> utTypes = new List<int>();
            utTypes.Add(Singleton<TableCollection>.instance.items[i].ut1);
            utTypes.Add(Singleton<TableCollection>.instance.items[i].ut2);
            utTypes.Add(Singleton<TableCollection>.instance.items[i].ut3);
            utTypes.Add(Singleton<TableCollection>.instance.items[i].ut4);
            utTypes.Add(Singleton<TableCollection>.instance.items[i].ut5);

            int groupID = Singleton<TableCollection>.instance.items[i].gid;

            // 아이템 세팅
            for (int cnt = 0; cnt < utTypes.Count; ++cnt)
            {
                CollectionItemData data = null;
                if(utTypes[cnt] == 0)
                {
                    continue;
                }
                else if (utTypes[cnt] == 1)
                {
                    // cubie
                    DCar cubieInfo = new DCar(itemIDs[cnt], true);
                    data = ConvertCubieInfoToItemData(cubieInfo);
                }
                else
                {
                    // pet
                    DPet petInfo = new DPet(itemIDs[cnt], true);
                    data = ConvertPetInfoToItemData(petInfo);
                }

                // A group is created only when a row yields an item, and its description comes
                // from the first such row for that gid.
                if (!groupTable.ContainsKey(groupID))
                {
                    string groupDesc = Singleton<TableCollection>.instance.items[i].desc;

                    groupTable.Add(groupID, new CollectionGroup(groupID, groupDesc));
                }

                groupTable[groupID].Add(data);
            }

            // 완성 보상 세팅
            TYPE_REWARD rewardType = (TYPE_REWARD)Singleton<TableCollection>.instance.items[i].rewardType;
            int rewardParam = Singleton<TableCollection>.instance.items[i].rewardParam;

            CollectionItemData compData = null;
            if (rewardType == TYPE_REWARD.car)
            {
                DCar cubieInfo = new DCar(rewardParam, true);
                compData = ConvertCubieInfoToItemData(cubieInfo);
                compData.type = CollectionItemType.CompleteCharGacha;
            }
            else if (rewardType == TYPE_REWARD.pet)
            {
                DPet petInfo = new DPet(rewardParam, true);
                compData = ConvertPetInfoToItemData(petInfo);
                compData.type = CollectionItemType.CompletePetGacha;
            }

            groupTable[groupID].Add(compData);
        }

        itemDataList = new List<CollectionGroup>();

        foreach (CollectionGroup data in groupTable.Values)
        {
            itemDataList.Add(data);
        }

        // Ascending by gid; thumbnail event ids are used as indices into this order.
        itemDataList.Sort((CollectionGroup a, CollectionGroup b) =>
        {
            return a.groupID - b.groupID;
        });

        for (int i = 0; i < itemDataList.Count; ++i)
        {
            itemDataList[i].Sort();
        }

        // The thumbnail view gets the same sorted list, so its indices match itemDataList.
        thumbnailView.Init(itemDataList);

        SetItemNumInfo();
    }

    /// <summary>
    /// Waits two frames before running the action.
    /// </summary>
    private System.Collections.IEnumerator DoDelay(System.Action _do)
    {
        yield return null;
        yield return null;

        _do.Invoke();
    }

    /// <summary>
    /// A block popup stops input while the tween plays; OnFinishMoveTween closes it. Playing in
    /// reverse slides back toward the tween's start.
    /// </summary>
    private void GotoThumbnail()
    {
        PopupControl.OpenBlockPopup();
        moveTween.enabled = true;
        moveTween.PlayReverse();
    }

    private void GotoCharacterView()
    {
        PopupControl.OpenBlockPopup();
        moveTween.enabled = true;
        moveTween.PlayForward();
    }

    private void OnFinishMoveTween()
    {
        PopupControl.CloseBlockPopup();
        moveTween.enabled = false;
    }

    private void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// Shows the loading popup and asks the server for the current group's reward, identified by
    /// its gid.
    /// </summary>
    private void OnClick_Reward()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        param.Add("gid", curGroupData.groupID);

        RequestUtil.Api("COLLECTION_GET", param.ToForm(), OnComplete_Reward, OnError_Reward);
    }

    /// <summary>
    /// Marking the reward as owned moves the group from Reward to Complete for every later state
    /// check. The reward popup opens with this panel as its parent, and the screen refresh waits
    /// until that popup closes.
    /// </summary>
    private void OnComplete_Reward(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        CollectionItemData reward = curGroupData.GetCompleteGachaData();

        reward.has = true;

        PanelCollectionReward popup = PopupControl.OpenPopup(TYPE_POPUP.collectionReward, gameObject) as PanelCollectionReward;
        popup.Init(reward);

        popup.OnClosePanel = OnClose_CollectionReward;
    }

    /// <summary>
    /// On failure the loading popup is hidden and the whole panel closes.
    /// </summary>
    private void OnError_Reward(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        Close();
    }

    /// <summary>
    /// Brings every view in line with the new Complete state, then tells other listeners that a
    /// collection reward was received.
    /// </summary>
    private void OnClose_CollectionReward()
    {
        SetRewardBtnActive(curGroupData);
        SetItemNumInfo();
        thumbnailView.SetThumbnail(curThumbnailIndex, curGroupData);

        characterView.UpdateCollectionState(curGroupData);

        G.ED.DispatchEvent<EUIEvent>(EventCreator.ReceiveCollectionReward());
    }

    /// <summary>
    /// The absolute value of the data index picks the group for a recycled list item.
    /// </summary>
    private void OnUpdateListItem(GameObject _item, int _realIndex, int _dataIndex)
    {
        int groupIndex = Math.Abs(_dataIndex);
        items[_realIndex].SetData(itemDataList[groupIndex]);
    }

    /// <summary>
    /// Shows the chosen group at once; the slide to the detail view starts two frames later through
    /// DoDelay.
    /// </summary>
    private void OnClickCollectionThumbnail(EUIEvent _e)
    {
        SetCurCollection(_e.id);

        StartCoroutine(DoDelay(() =>
        {
            GotoCharacterView();
        }));
    }

    /// <summary>
    /// Wraps at the start: with 4 groups, prev from 0 goes to 3.
    /// </summary>
    private void OnClickCollectionPrev(EUIEvent _e)
    {
        int index = curThumbnailIndex;
        index--;
        if (0 > index)
        {
            index = itemDataList.Count - 1;
        }
        SetCurCollection(index);

    }

    /// <summary>
    /// Wraps at the end: with 4 groups, next from 3 goes to 0.
    /// </summary>
    private void OnClickCollectionNext(EUIEvent _e)
    {
        int index = curThumbnailIndex;
        index++;
        int max = itemDataList.Count - 1;
        if (max < index)
        {
            index = 0;
        }
        SetCurCollection(index);
    }

    /// <summary>
    /// The index must lie within itemDataList. The title is looked up through Localization2, using
    /// the group's description as the key.
    /// </summary>
    private void SetCurCollection(int _thumbnailIndex)
    {
        curThumbnailIndex = _thumbnailIndex;

        curGroupData = itemDataList[curThumbnailIndex];

        characterView.SetData(curGroupData);

        lblCollectionTitle.text = Localization2.Get(curGroupData.desc);

        SetRewardBtnActive(curGroupData);
    }
}
