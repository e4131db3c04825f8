/*
 * Shows the player's cube balance in the lobby and opens the cube shop from its button. Update
 * mirrors G.MONEY.cube into the label whenever it differs from the shown value. From
 * START_SKILL_REWARD_ACT until END_SKILL_REWARD_ACT_GEM, polling pauses, plusActor restarts from
 * the displayed value, and ADD_CUBE amounts are fed to it.
 */
using UnityEngine;

public class LobbyCubistal : MonoBehaviour
{
    [SerializeField]
    private UILabel textCube;
    [SerializeField]
    private UIButton btnShop;
    [SerializeField]
    private NumberPlusActor plusActor;
    [SerializeField]
    private UISprite icon;
    private int cube;
    private bool initPlusActor;

    private bool update = true;

    /// <summary>
    /// Call once after creation; the three listeners are removed in OnDestroy while G.ED exists.
    /// </summary>
    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.ADD_CUBE, OnAddCube);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.END_SKILL_REWARD_ACT_GEM, OnEndSkillRewardActGem);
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
        EventDelegate.Set(btnShop.onClick, OnClick_Cubistal);

        cube = 0;
        textCube.text = "0";
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.ADD_CUBE, OnAddCube);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.START_SKILL_REWARD_ACT, OnStartSkillRewardAct);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.END_SKILL_REWARD_ACT_GEM, OnEndSkillRewardActGem);
        }
    }

    void Update()
    {
        if (!update) return;

        // Formatted with group separators and no decimals. A balance of 0 equals the starting
        // value, so the label and plusActor wait for the first real change, and plusActor is
        // initialized only then.
        if (G.MONEY != null && G.MONEY.cube != cube)
        {
            cube = G.MONEY.cube;
            textCube.text = cube.ToString("N0");

            if (!initPlusActor)
            {
                plusActor.Init(cube);
                initPlusActor = true;
            }
        }
    }

    /** キューブショップ 開く */
    private void OnClick_Cubistal()
    {
        PopupControl.OpenPopup_Shop(TYPE_POPUP.cubeShop);
    }

    private void OnAddCube(EUIEvent _e)
    {
        plusActor.Plus(_e.num, delegate() { });
    }

    private void OnStartSkillRewardAct(EUIEvent _e)
    {
        // Polling stops so the reward animation, rather than Update, drives what the counter
        // shows.
        update = false;
        plusActor.Init(cube);
    }

    private void OnEndSkillRewardActGem(EUIEvent _e)
    {
        update = true;
        // With the cache synced, the next Update finds no difference and does not rewrite
        // textCube.
        cube = G.MONEY.cube;
    }
}
