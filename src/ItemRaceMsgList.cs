/*
 * Draws one race message row and picks its action state from the runtime type of the user it
 * holds. A DUserPvp entry shows either a waiting widget or a rematch widget with its turn number.
 * A plain DUser entry shows the attack widget with one of two challenge buttons, chosen by
 * hasGhost. Click handlers open the race-ready popup for a challenge or a revenge, or the friend
 * info popup; the replay request loads the message's replay into Game and switches to the
 * game-loading scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRaceMsgList : ScrollViewItemBase
{
     [SerializeField]
     private UITexture texCar = null;
     [SerializeField]
     private UITexture texPet = null;
     [SerializeField]
     private UILabel lblName = null;
     [SerializeField]
     private UILabel lblRaceScore = null;
     [SerializeField]
     private UIWidget widAttack = null;
     [SerializeField]
     private UIWidget widWait = null;
     [SerializeField]
     private UIWidget widRematch = null;
     [SerializeField]
     private UIButton btnChallenge = null;
     [SerializeField]
     private UIButton btnChallenge2 = null;
     [SerializeField]
     private UIButton btnRevenge = null;
     [SerializeField] 
     private UIButton btnDetail = null;
     [SerializeField]
     private UILabel lblTurn = null;

    private Data realData;
    private ProfilePictureSetter pictureSetter;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        SetPicture();

        lblName.text = realData.info.name;
        lblRaceScore.text = realData.info.racScore.ToString();

        // Car and pet textures are set only when texCar is assigned, so a prefab without it skips
        // both.
        if (texCar != null)
        {
            ResourceUtil.SetTexture(texCar, PrefabUtil.GetCarImg(realData.info.carMid), "image/car");
            ResourceUtil.SetTexture(texPet, PrefabUtil.GetPetImg(realData.info.petMid), "image/pet");
        }

        // All three state widgets are hidden first so that exactly one of them is visible once the
        // branch below runs.
        NGUITools.SetActive(widAttack.gameObject, false);
        NGUITools.SetActive(widWait.gameObject, false);
        NGUITools.SetActive(widRematch.gameObject, false);

        if (realData.info is DUserPvp)
        {
            int beforeTurn = (realData.info as DUserPvp).turn;

            // A turn of -1 shows the wait widget; any other turn shows the rematch widget with a
            // one-based count, so turn 0 is shown as 1.
            if (beforeTurn == -1)
            {
                NGUITools.SetActive(widWait.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(widRematch.gameObject, true);
                lblTurn.text = Localization2.Get("@AD_0357|" + (beforeTurn + 1).ToString());
            }
        }
        else
        {
            NGUITools.SetActive(widAttack.gameObject, true);
            // Exactly one challenge button is shown: btnChallenge without a ghost, btnChallenge2
            // with one; both call OnClick_Challenge.
            NGUITools.SetActive(btnChallenge.gameObject, !realData.hasGhost);
            NGUITools.SetActive(btnChallenge2.gameObject, realData.hasGhost);
        }
    }

    #region Unity_Events
    private void Awake()
    {
        EventDelegate.Set(btnChallenge.onClick, OnClick_Challenge);
        EventDelegate.Set(btnChallenge2.onClick, OnClick_Challenge);
        EventDelegate.Set(btnRevenge.onClick, OnClick_Revenge);
        EventDelegate.Set(btnDetail.onClick, OnClick_Detail);
        pictureSetter = GetComponent<ProfilePictureSetter>();
    }
    #endregion


    #region UI_Events

    private void SetPicture()
    {
        pictureSetter.Set(realData.info);
    }

    private void OnClick_Challenge()
    {
        var popup = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;

        if (realData.hasGhost)
        {
            // With a ghost the uid gets a "-" prefix, so uid 123 is sent as "-123".
            popup.Init(TYPE_PVP.challenge, "-" + realData.info.uid);
        }
        else
        {
            popup.Init(TYPE_PVP.challenge, realData.info.uid);
        }
    }

    private void OnClick_Revenge()
    {
        var popup = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        // Revenge targets the message by msgId, which only DUserPvp entries carry.
        popup.Init(TYPE_PVP.revenge, (realData.info as DUserPvp).msgId);
    }

    private void OnClick_Replay()
    {
        RequestReplay();
    }

    private void OnClick_Detail()
    {
        var popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, this.gameObject) as PanelFriendInfo;
        popup.Init(realData.info);
    }

    private void RequestReplay()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        // Replay type 2 is keyed by the message's msgId, while the record list uses type 1 keyed
        // by a record's recorded value.
        param.Add("replayType", 2);
        param.Add("rtid", (realData.info as DUserPvp).msgId);

        RequestUtil.Api("GAME_RACE_REPLAY", param.ToForm(), OnSuccess_RequestReplay, OnError_RequestReplay);
    }

    private void OnError_RequestReplay(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // A failed replay closes the panel that was set on this row's data.
        realData.parentPanel.Close();
    }

    private void OnSuccess_RequestReplay(Dictionary<string, object> _json)
    {
        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);

        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, _json);

        PopupControl.ToggleMiniLoadingPopup(false);
        Game.gameMode = TYPE_GAME_MODE.raceReplay;
        SceneChanger.ChangeToGameLoading();
    }

    #endregion


    #region NET
    #endregion


    public class Data: DataBase
    {
        public BasePanel parentPanel;
        public DUser info;
        public bool hasGhost;

        public Data(int _dataID) : base(_dataID) { }
    }
}
