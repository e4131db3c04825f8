/*
 * Draws one entry from the player's own race records and offers a replay of it or a challenge
 * against it. SetData fills the rank, age, map and lap time from a DRaceRecord and shows either a
 * winner badge or the challenge button. The replay button requests the replay, loads it into Game
 * and switches to the game-loading scene, closing the parent panel if the request fails.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMyRaceRecordList : ScrollViewItemBase
{
    [SerializeField]
    private UILabel lblRank = null;
    [SerializeField]
    private UILabel lblRecorded = null;
    [SerializeField]
    private UILabel lblMap = null; 
    [SerializeField]
    private UILabel lblLapTime = null;
    [SerializeField]
    private UIWidget widWinner = null;
    [SerializeField]
    private UIButton btnChallenge = null;
    [SerializeField]
    private UIButton btnReplay = null;

    private Data realData;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        // Ranks 1 to 5 use localized labels; any other rank prints the number followed by "th", so
        // rank 7 becomes "7th".
        switch(realData.info.rank)
        {
            case 1:
                lblRank.text = Localization.Get("@AD_0322");
                break;
            case 2:
                lblRank.text = Localization.Get("@AD_0323");
                break;
            case 3:
                lblRank.text = Localization.Get("@AD_0324");
                break;
            case 4:
                lblRank.text = Localization.Get("@AD_0325");
                break;
            case 5:
                lblRank.text = Localization.Get("@AD_0326");
                break;
            default:
                lblRank.text = string.Format("{0}th", realData.info.rank);
                break;
        }

        // The elapsed time passed to ConvertTimeAgo is the current timestamp minus the record's
        // recorded value.
        lblRecorded.text = TimeUtil.ConvertTimeAgo(TimeUtil.GetTimeStamp() - realData.info.recorded, false);
        // The map number is padded to three digits, so map 7 shows as 007 after the localized
        // prefix.
        lblMap.text = string.Format("{0} - {1:000}", Localization.Get("@AD_0189"), realData.info.map);
        lblLapTime.text = TimeUtil.ConvertLapTime(realData.info.laptime);

        // A first-place record shows the winner badge instead of the challenge button; every other
        // rank shows only the button.
        if (realData.info.rank == 1)
        {
            NGUITools.SetActive(widWinner.gameObject, true);
            NGUITools.SetActive(btnChallenge.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(widWinner.gameObject, false);
            NGUITools.SetActive(btnChallenge.gameObject, true);
        }
    }

    #region Unity_Events
    private void Awake()
    {
        EventDelegate.Set(btnReplay.onClick, OnClick_Replay);
        EventDelegate.Set(btnChallenge.onClick, OnClick_Challenge); 
    }
    #endregion


    #region UI_Events
    private void OnClick_Replay()
    {
        RequestRaceReplay();
    }

    private void RequestRaceReplay()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        param.Add("replayType", 1);
        
        // The record's recorded value serves as the replay id here and as the challenge target in
        // OnClick_Challenge.
        param.Add("rtid", realData.info.recorded);

        RequestUtil.Api("GAME_RACE_REPLAY", param.ToForm(), OnSuccess_RequestRaceReplay, OnError_RequestRaceReplay);
    }

    private void OnError_RequestRaceReplay(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Uses the parentPanel that the list copied onto this row's data; a failed replay closes
        // that panel.
        realData.parentPanel.Close();
    }

    private void OnSuccess_RequestRaceReplay(Dictionary<string, object> _json)
    {

        G.LOBBY_RAC.UpdateByJson(_json["rac"] as Dictionary<string, object>);

        // The rac block must be applied first because InitData reads the stage map and heart from
        // the refreshed G.LOBBY_RAC.
        Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, _json);
        G.ctsParticleType = CTSParticleSystem.Type.Simulation;
        PopupControl.ToggleMiniLoadingPopup(false);
        Game.gameMode = TYPE_GAME_MODE.raceReplay;
        SceneChanger.ChangeToGameLoading();
    }

    private void OnClick_Challenge()
    {
        var popup = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        popup.Init(TYPE_PVP.vs5, realData.info.recorded.ToString());
    }
    #endregion


    #region NET
    #endregion


    public class Data: DataBase
    {
        public DRaceRecord info;
        public BasePanel parentPanel;

        public Data(int _dataID) : base(_dataID) { }
    }
}
