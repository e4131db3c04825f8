/*
 * Places one item model per non-empty reward pot on randomly chosen stand pivots, then hands the
 * pots to a reward card popup one by one. Init must run first. It fills rewardItemList with each
 * item, the shadow under its pivot and a DReward built from the pot count, then turns the collider
 * on. PlayGettingAct blocks the screen and opens the popup sized to that list. Delayed coroutines
 * then hide each item and add its reward, and finally show the OK buttons and lift the block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillRewardItems : MonoBehaviour
{
    /// <summary>
    /// Links a placed item model to the shadow under its pivot and to the reward it stands for, so
    /// all three are handled together in PlayGettingAct.
    /// </summary>
    private class RewardItem
    {
        public GameObject item;
        public GameObject shadow;
        public DReward reward;
    }

    private List<RewardItem> rewardItemList;
    /// <summary>
    /// Enabled only from the end of Init until PlayGettingAct starts; Awake turns it off.
    /// </summary>
    private Collider col;

    public void Init(List<Transform> _pivotList)
    {
        // Every pivot's shadow is hidden first, so pivots left without an item show nothing, even
        // when all pots are empty and Init returns early.
        HideAllItemShadows(_pivotList);

        if (IsAllEmpty())
        {
            return;
        }

        // Every pot key needs an entry here, or the lookup below throws KeyNotFoundException;
        // several reward kinds share the random box model.
        var resourcePath = new Dictionary<TYPE_REWARD, string>
        {
            {TYPE_REWARD.coin      ,"LobbyKit/Items/PI_Coin"},
            {TYPE_REWARD.cube      ,"LobbyKit/Items/PI_ItemGem"},
            {TYPE_REWARD.bube      ,"LobbyKit/Items/PI_ItemGemBlack"},
            {TYPE_REWARD.key1      ,"LobbyKit/Items/PI_ItemKeyA"},
            {TYPE_REWARD.key2      ,"LobbyKit/Items/PI_ItemKeyB"},
            {TYPE_REWARD.key3      ,"LobbyKit/Items/PI_ItemKeyC"},
            {TYPE_REWARD.spin1D    ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.spin4H    ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.tbox1D    ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.tbox4H    ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.revive    ,"LobbyKit/Items/PI_ItemTicketA"},
            {TYPE_REWARD.booster1  ,"LobbyKit/Items/PI_ItemTicketB"},
            {TYPE_REWARD.booster2  ,"LobbyKit/Items/PI_ItemTicketC"},
            {TYPE_REWARD.booster3  ,"LobbyKit/Items/PI_ItemTicketD"},
            {TYPE_REWARD.car       ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.pet       ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.carGatcha ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.petGatcha ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.carGatchaTicket  ,"LobbyKit/Items/PI_ItemRandomBox"},
            {TYPE_REWARD.petGatchaTicket  ,"LobbyKit/Items/PI_ItemRandomBox"}
        };

        // Shuffling puts the items on random pivots instead of filling them in list order.
        _pivotList.Shuffle();

        int i = 0;
        List<GameObject> itemList = new List<GameObject>();
        List<DReward> rewardList = new List<DReward>();
        List<GameObject> itemShadowList = new List<GameObject>();
        foreach (var data in G.ME.pots)
        {
            // Stops once every pivot holds an item: with 4 pivots and 6 non-empty pots, only the
            // first 4 pots in enumeration order are placed.
            if (_pivotList.Count == i)
            {
                break;
            }

            int count = data.Value.Get();
            // Empty pots are skipped without using a pivot, so i counts placed items only.
            if (0 == count)
                continue;
            var key = data.Key;
            var item = ResourceUtil.CreateGameObject(resourcePath[key]);
            item.transform.parent = _pivotList[i];
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;
            itemList.Add(item);
            // The pot count becomes the reward amount; a coin pot holding 50 gives DReward(coin,
            // 1, 50).
            rewardList.Add(new DReward(key, 1, count));
            itemShadowList.Add(ShowItemShadow(_pivotList[i]));
            i++;
        }

        rewardItemList = new List<RewardItem>();
        for (int j = 0; j < itemList.Count; j++)
        {
            RewardItem rItem = new RewardItem();
            rItem.item = itemList[j];
            rItem.shadow = itemShadowList[j];
            rItem.reward = rewardList[j];

            rewardItemList.Add(rItem);
        }
        ColliderOn();
    }

    public void PlayGettingAct()
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        const float delay = 0.4f;
        float totalDelay = 0f;

        PanelSkillRewardItem panel = PopupControl.OpenPopup(TYPE_POPUP.skillRewardItem) as PanelSkillRewardItem;
        panel.Init();
        panel.SetCardTable(rewardItemList.Count);

        for (var k = 0; k < rewardItemList.Count; k++)
        {
            // Step k fires at 0.4 × k seconds, so with 3 items they go at 0, 0.4 and 0.8 seconds.
            totalDelay = delay * k;

            // Declared inside the loop so each closure captures its own entry rather than the
            // shared k.
            var info = rewardItemList[k];

            StartCoroutine(DoAfterDelay(() =>
            {
                info.item.SetActive(false);
                info.shadow.SetActive(false);
                panel.AddItemInfo(info.reward);
            }, totalDelay));
        }

        // Scheduled one step after the last item, at 1.2 seconds for 3 items, so the block screen
        // stays up until every reward is in the popup.
        StartCoroutine(DoAfterDelay(() =>
        {
            panel.ShowOkBtns();
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        }, totalDelay + delay));

        ColliderOff();
    }

    void Awake()
    {
        col = GetComponent<Collider>();
        ColliderOff();
    }

    /// <summary>
    /// Runs as a coroutine on this component, so the action only happens while this object stays
    /// active.
    /// </summary>
    IEnumerator DoAfterDelay(System.Action _do, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }

    void ColliderOn()
    {
        col.enabled = true;
    }

    void ColliderOff()
    {
        col.enabled = false;
    }

    private bool IsAllEmpty()
    {
        bool isAllEmpty = true;
        foreach (var potData in G.ME.pots)
        {
            int count = potData.Value.Get();
            if (0 < count)
            {
                isAllEmpty = false;
                break;
            }
        }

        return isAllEmpty;
    }

    private void HideAllItemShadows(List<Transform> _shadowParentList)
    {
        GameObject itemShadow = null;
        for (var k = 0; k < _shadowParentList.Count; k++)
        {
            itemShadow = GetItemShadowFromParent(_shadowParentList[k]);
            itemShadow.SetActive(false);
        }
    }

    private GameObject ShowItemShadow(Transform _shadowParent)
    {
        //확률표에 있는 Shadow 라서 Active False로 해준것
        GameObject itemShadow = GetItemShadowFromParent(_shadowParent);
        itemShadow.SetActive(true);
        return itemShadow;
    }

    private GameObject GetItemShadowFromParent(Transform _shadowParent)
    {
        // Expects the shadow to be the pivot's first child; a pivot with no children makes
        // GetChild throw.
        return _shadowParent.GetChild(0).gameObject;
    }
}
