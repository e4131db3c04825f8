/*
 * Shows the player's coin balance in the lobby and opens the coin shop from its button. Update
 * copies G.MONEY.coin into the label whenever it differs from the shown value. Between
 * START_SKILL_REWARD_ACT and END_SKILL_REWARD_ACT_COIN that polling stops, plusActor restarts from
 * the shown value, and ADD_COIN amounts are passed to it.
 */
using UnityEngine;

public class LobbyCoin : MonoBehaviour
{
    [SerializeField]
    private UILabel textCoin;
    [SerializeField]
    private UIButton btnShop;
    [SerializeField]
    private NumberPlusActor plusActor;
    [SerializeField]
    private UISprite icon;
    private int coin;
    private bool initPlusActor;

    private bool update = true;

    /// <summary>
    /// Call once after creation; OnDestroy removes these three listeners while G.ED still exists.
    /// </summary>
    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.ADD_COIN, OnAddCoin);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.END_SKILL_REWARD_ACT_COIN, OnEndSkillRewardActCoin);
    }

    /**
     * UISprite icon の PositionのWolrd座標を返す
     */
    public Vector3 GetIconPos()
    {
        return icon.transform.position;
    }

    void Awake()
    {
        EventDelegate.Set(btnShop.onClick, OnClick_Coin);

        coin = 0;
        textCoin.text = "0";
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.ADD_COIN, OnAddCoin);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.END_SKILL_REWARD_ACT_COIN, OnEndSkillRewardActCoin);
        }
    }

    void Update()
    {
        if (!update) return;

        // "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345" in an English
        // culture. A balance of 0 matches the starting value, so nothing changes until the balance
        // does, and plusActor is initialized on that first change only.
        if (G.MONEY != null && G.MONEY.coin != coin)
        {
            coin = G.MONEY.coin;
            textCoin.text = coin.ToString("N0");

            if (!initPlusActor)
            {
                plusActor.Init(coin);
                initPlusActor = true;
            }
        }
    }

    /** コインショップ 開く */
    private void OnClick_Coin()
    {
        PopupControl.OpenPopup_Shop(TYPE_POPUP.coinShop);
    }

    private void OnAddCoin(EUIEvent _e)
    {
        plusActor.Plus(_e.num, delegate() { });
    }

    private void OnStartSkillRewardAct(EUIEvent _e)
    {
        update = false;
        plusActor.Init(coin);
    }

    private void OnEndSkillRewardActCoin(EUIEvent _e)
    {
        update = true;
        // Syncing the cached value means the next Update sees no difference and leaves textCoin
        // untouched.
        coin = G.MONEY.coin;
    }
}
