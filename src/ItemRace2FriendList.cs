/*
 * Draws one friend in the race friend list: name, profile picture, car and pet images from a
 * DUserPvp, with buttons to open the friend's info popup or start a challenge against that uid.
 */
using UnityEngine;

public class ItemRace2FriendList : ScrollViewItemBase
{
    [SerializeField]
    private UIButton btnShowInfo = null;
    [SerializeField]
    private UIButton btnChallenge = null;
    [SerializeField]
    private UILabel lblName = null;
    [SerializeField]
    private UITexture cubieIcon = null;
    [SerializeField]
    private UITexture petIcon = null;

    private Data realData;
    private ProfilePictureSetter pictureSetter;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);

        realData = _data as Data;

        SetName();
        // Uses the ProfilePictureSetter fetched in Awake, so the setter must sit on the same
        // GameObject as this item.
        SetPicture();
        SetCubie();
        SetPet();
        SetTrophy();
    }

    #region Unity_Events
    private void Awake()
    {
        EventDelegate.Set(btnShowInfo.onClick, OnClick_ShowInfo);
        EventDelegate.Set(btnChallenge.onClick, OnClick_Challenge);
        pictureSetter = GetComponent<ProfilePictureSetter>();
    }
    #endregion


    #region UI_Events
    private void SetName()
    {
        lblName.text = realData.userInfo.name;
    }

    private void SetPicture()
    {
        pictureSetter.Set(realData.userInfo);
    }

    private void SetCubie()
    {
        // The car image is looked up from the user's carMid and loaded under image/car; SetPet
        // follows the same pattern with petMid and image/pet.
        ResourceUtil.SetTexture(cubieIcon, PrefabUtil.GetCarImg(realData.userInfo.carMid), "image/car");
    }    

    private void SetPet()
    {
        ResourceUtil.SetTexture(petIcon, PrefabUtil.GetPetImg(realData.userInfo.petMid), "image/pet");
    }

    private void SetTrophy()
    {

    }

    private void OnClick_ShowInfo()
    {
        var popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, this.gameObject) as PanelFriendInfo;
        popup.Init(realData.userInfo);
    }

    private void OnClick_Challenge()
    {
        var popup = PanelGameReadyControl.OpenRace2() as PanelGameReadyPvp2B;
        // The friend's uid is passed unchanged, with no ghost prefix as in the message list.
        popup.Init(TYPE_PVP.challenge, realData.userInfo.uid);
    }
    #endregion


    #region NET
    #endregion
    

    public class Data : DataBase
    {
        public DUserPvp userInfo;
        public BasePanel parentPanel;

        public Data(int _dataID) : base(_dataID) { }
    }
}
