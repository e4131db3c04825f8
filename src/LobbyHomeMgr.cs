/*
 * Drives the lobby home view, where 3D props act as buttons that open the shop, gacha,
 * achievements, daily spin, profile and inventories, and the player's character and pet models are
 * shown. Init finds the 2D UI root and the 3D home map, then either shows the lock overlay and
 * stops, or attaches ObjectButton components to the props and loads the models. Screen presses and
 * clicks are raycast through cam and forwarded to the ObjectButton that is hit. Character and pet
 * are rebuilt when the change events arrive while home is unlocked. The reward spot requests
 * POT_GET and plays the collecting animation on success or returns to the title screen on failure.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LobbyHomeMgr : LobbySceneMgrBase
{
  private List<ObjectButton> objectButtons;
  private ObjectButton characterButton;
  private ObjectButton petButton;
  private GameObject homeRoot;
  private Transform homeMap;
  private Camera cam;
  private GameObject character;
  private GameObject pet;
  private SkillRewardItems skillRewardItems;
  private GameObject uilock;
  private GameObject myCubieShadow;
  private GameObject myPetShadow;
  private string currentCarBundleName;
  private string currentPetBundleName;

  /// <summary>
  /// homeRoot, homeMap and cam are set first because InitLock builds the object buttons from them;
  /// when home is locked Init stops after InitLock, so no listeners are added and no models are
  /// created.
  /// </summary>
  public void Init(Transform _uiRoot, Camera _cam)
  {
    homeRoot = _uiRoot.FindChild("Home").gameObject;
    homeMap = transform.FindChild("LobbyPart_MyHome");
    SetSceneModel(transform);
    cam = _cam;
    InitCenter();
    InitSkillRewardItems();
    if(InitLock())
      return;
    AddListeners();
    CreateCharacter();
    CreatePet();
  }

  public override void SetActive(bool _enabled)
  {
    homeRoot.SetActive(_enabled);
    ShowModel(!_enabled);
    // When home is locked, only homeRoot and the model visibility change; the buttons list then
    // holds only nulls anyway.
    if(!TG.NavUnlock(LOCK_NAV.Home))
      return;
    SetMyCharacterShadow(_enabled);
    for(int index = 0; index < objectButtons.Count; ++index)
    {
      // InitObjectBtn returns null for a missing or disabled prop, so gaps in the list are
      // expected.
      if (null == objectButtons[index])
        continue;
      objectButtons[index].SetActive(_enabled);
    }
  }

  public Transform GetCenter()
  {
    // Center is looked up as a sibling of this object under the shared parent.
    return transform.parent.FindChild("Center");
  }

  public void OnPress(Vector2 _screenPos, bool _isDown)
  {
    var ray = cam.ScreenPointToRay(_screenPos);
    RaycastHit hitInfo;
    // Physics.Raycast reports only the closest hit, so a collider without an ObjectButton in front
    // of a button swallows the press.
    if(!Physics.Raycast(ray, out hitInfo))
      return;
    var component = hitInfo.transform.GetComponent<ObjectButton>();
    if(null == component)
      return;
    component.OnPress(_isDown);
  }

  public void OnClick(Vector2 _screenPos)
  {
    var ray = cam.ScreenPointToRay(_screenPos);
    RaycastHit hitInfo;
    if(!Physics.Raycast(ray, out hitInfo))
      return;
    var component = hitInfo.transform.GetComponent<ObjectButton>();
    if(null == component)
      return;
    component.OnClick();
  }

  private void Awake()
  {
    // InitLock and SetActive toggle these shadows, so they must be found before Init runs.
    myCubieShadow = transform.FindChild("LobbyPart_MyHome/UI/ProShadow_Cubie").gameObject;
    myPetShadow = transform.FindChild("LobbyPart_MyHome/UI/ProShadow_Pet").gameObject;
  }

  private void OnDestroy()
  {
    RemoveListeners();
  }

  private void AddListeners()
  {
    G.ED.AddEventListener<EUIEvent>((Enum) CubieEventType.CHANGE_MY_CUBIE_ON_UI, new EventDispatcher.Listener<EUIEvent>(OnChangeMyCharacterOnUI));
    G.ED.AddEventListener<EUIEvent>((Enum) CubieEventType.CHANGE_MY_PET_ON_UI, new EventDispatcher.Listener<EUIEvent>(OnChangeMyPetOnUI));
  }

  private void RemoveListeners()
  {
    if(G.ED == null)
      return;
    G.ED.RemoveEventListener<EUIEvent>((Enum) CubieEventType.CHANGE_MY_CUBIE_ON_UI, new EventDispatcher.Listener<EUIEvent>(OnChangeMyCharacterOnUI));
    G.ED.RemoveEventListener<EUIEvent>((Enum) CubieEventType.CHANGE_MY_PET_ON_UI, new EventDispatcher.Listener<EUIEvent>(OnChangeMyPetOnUI));
  }

  private void InitCenter()
  {
    // Aims the Center transform at the world origin.
    var center = GetCenter();
    center.LookAt(Vector3.zero);
  }

  private void InitObjectButtons(bool _enabled)
  {
    objectButtons = new List<ObjectButton>();
    objectButtons.Add(InitObjectBtn<EventShopObjButton>("UI/P_a00_Btn_Shop", "Center/BtnShop", new Vector2(0.0f, -40f), OnClick_Shop, _enabled));
    objectButtons.Add(InitObjectBtn<GatchaObjButton>("UI/P_a00_Btn_Gatcha", "Center/BtnGacha", new Vector2(0.0f, -20f), OnClick_Gacha, _enabled));
    objectButtons.Add(InitObjectBtn<AchievementObjButton>("UI/P_a00_Btn_Achievement", "Center/BtnAchievement", new Vector2(0.0f, 0.0f), OnClick_Achievement, _enabled));
    objectButtons.Add(InitObjectBtn<LuckySpinObjButton>("UI/P_a00_Btn_DailySpin", "Center/BtnDailyReward", OnClick_DailyReward, _enabled));
    objectButtons.Add(InitObjectBtn<ObjectButton>("UI/P_a00_Btn_DecoHome", "Center/BtnHome", new Vector2(0.0f, -20f), OnClick_Home, _enabled));
    // The character and pet buttons are also kept in their own fields, because CreateCP resizes
    // their colliders to fit the loaded model.
    characterButton = InitObjectBtn<InvenCubieObjButton>("UI/Cubie_Placement", "Center/BtnCharacter", new Vector2(0.0f, 0.0f), OnClick_Character, _enabled);
    objectButtons.Add(characterButton);
    petButton = InitObjectBtn<InvenPetObjButton>("UI/Pet_Placement", "Center/BtnPet", new Vector2(0.0f, 0.0f), OnClick_Pet, _enabled);
    objectButtons.Add(petButton);
    // An empty 2D path means this prop has no UIButton counterpart.
    objectButtons.Add(InitObjectBtn<ObjectButton>("RewardItemPlace", string.Empty, OnClick_SkillRewardItems, _enabled));
  }

  private bool InitLock()
  {
    // Here enabled means locked: the overlay shows, every button is built disabled (null), and the
    // shadows are hidden; the return value tells Init to stop.
    var enabled = !TG.NavUnlock(LOCK_NAV.Home);
    uilock = homeRoot.transform.FindChild("Lock").gameObject;
    NGUITools.SetActive(uilock, enabled);
    InitObjectButtons(!enabled);
    if(enabled)
      SetMyCharacterShadow(false);
    return enabled;
  }

  private ObjectButton InitObjectBtn<T>(string _objectPath, string btn2DPath, Action _onClick, bool _enabled) where T : ObjectButton
  {
    return InitObjectBtn<T>(_objectPath, btn2DPath, Vector2.zero, _onClick, _enabled);
  }

  private ObjectButton InitObjectBtn<T>(string _objectPath, string btn2DPath,
    Vector2 _offset, Action _onClick, bool _enabled) where T : ObjectButton
  {
    UIButton _btn2D = null;
    // The 2D button is looked up only when a path is given.
    if(string.Empty != btn2DPath)
      _btn2D = homeRoot.transform.FindChild(btn2DPath).GetComponent<UIButton>();
    var child = homeMap.FindChild(_objectPath);
    // For a missing or disabled prop, the 2D button and the prop's Show_New marker are hidden and
    // null is returned.
    if(null == child || !_enabled)
    {
      if(null != _btn2D)
        _btn2D.gameObject.SetActive(false);
      if(null != child)
      {
        var tr = child.transform.FindChild("Show_New");
        if(null != tr)
          tr.gameObject.SetActive(false);
      }
      return null;
    }
    // The concrete ObjectButton subtype is added at runtime and wired to the 2D button, screen
    // offset, camera and callback.
    var objectButton = (ObjectButton) child.gameObject.AddComponent<T>();
    objectButton.Init(_btn2D, _offset, cam, _onClick);
    return objectButton;
  }

  private void CreateCharacter()
  {
    // The bundle name is stored before loading so the callback can discard a load that finishes
    // after a newer selection. The old model is destroyed only when the matching bundle arrives.
    currentCarBundleName = AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid);
    SingletonMB<AssetBundleManager>.instance.LoadBundle(currentCarBundleName, _bundle =>
    {
      if(_bundle == null || _bundle.name != currentCarBundleName)
        return;
      Destroy(character);

      character = this.CreateCP(PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel), "UI/Cubie_Placement", characterButton);
      G.DispatchEvent(EventCreator.CreateLobbyCubie(LobbySceneType.Home, character));
    });
  }

  private void CreatePet()
  {
    // Uses the same stale-load check as CreateCharacter, applied to the pet bundle.
    currentPetBundleName = AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid);
    SingletonMB<AssetBundleManager>.instance.LoadBundle(currentPetBundleName, _bundle =>
    {
      if(_bundle == null || _bundle.name != currentPetBundleName)
        return;
      Destroy(pet);
      pet = this.CreateCP(PrefabUtil.GetPetModel(G.ME.pet.mid, TYPE_CP_MODEL.panel), "UI/Pet_Placement", petButton);
      G.DispatchEvent(EventCreator.CreateLobbyPet(LobbySceneType.Home, pet));
    });
  }

  private void InitSkillRewardItems()
  {
    var _itemRoots = new List<Transform>();
    // Every direct child of RewardItemPlace becomes an item root; InitObjectButtons later adds the
    // click ObjectButton to this same object.
    var child = homeMap.FindChild("RewardItemPlace");
    for(int index = 0; index < child.childCount; ++index)
      _itemRoots.Add(child.transform.GetChild(index));
    skillRewardItems = child.gameObject.AddComponent<SkillRewardItems>();
    skillRewardItems.Init(_itemRoots);
  }

  private void SetMyCharacterShadow(bool _enabled)
  {
    myCubieShadow.SetActive(_enabled);
    myPetShadow.SetActive(_enabled);
  }

  private GameObject CreateCP(string _path, string _parentPath, ObjectButton _btn)
  {
    // The model is parented under the placement node and its local transform is reset so it sits
    // exactly at that node.
    var _go = ResourceUtil.CreateGameObject(homeMap.FindChild(_parentPath), _path, AssetBundleSettings.instance.GetUnitBundleName(_path));
    _go.transform.localPosition = Vector3.zero;
    _go.transform.localRotation = Quaternion.identity;
    _go.transform.localScale = Vector3.one;
    _go.SetLayer(5);
    var component = _go.GetComponent<BoxCollider>();
    var unitColider = _btn.GetComponent<BoxCollider>();
    // The model's BoxCollider shape is copied onto the button's collider and the model's own
    // collider is disabled, so raycasts hit the button in the model's shape. Both objects must
    // carry a BoxCollider.
    unitColider.center = component.center;
    unitColider.size = component.size;
    component.enabled = false;
    return _go;
  }

  #region 이벤트 리스너
  private void OnChangeMyCharacterOnUI(EUIEvent _e)
  {
    // Selection changes made while home is locked are ignored.
    if(!TG.NavUnlock(LOCK_NAV.Home))
      return;
    CreateCharacter();
  }

  private void OnChangeMyPetOnUI(EUIEvent _e)
  {
    if(!TG.NavUnlock(LOCK_NAV.Home))
      return;
    CreatePet();
  }
  #endregion

  #region 버튼 이벤트
  private void OnClick_Shop()
  {
    PopupControl.OpenPopup_Shop(TYPE_POPUP.eventShop);
  }

  private void OnClick_Achievement()
  {
    PopupControl.OpenPopup(TYPE_POPUP.achievement, gameObject);
  }

  private void OnClick_Character()
  {
    var panelInvenCubie = PopupControl.OpenPopup(TYPE_POPUP.invenCubie, gameObject) as PanelInvenCubie;
    panelInvenCubie.Init(G.ME.car.group, true);
  }

  private void OnClick_Pet()
  {
    var panelInvenPet = PopupControl.OpenPopup(TYPE_POPUP.invenPet, gameObject) as PanelInvenPet;
    panelInvenPet.Init(G.ME.pet.group, true);
  }

  private void OnClick_SkillRewardItems()
  {
    G.DispatchEvent(EventCreator.StartSkillRewardAct());
    // The block popup stays up until the server answers; both the success and error handlers close
    // it.
    PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
    RequestUtil.Api("POT_GET", new Action<Dictionary<string, object>>(OnSuccess_GetSkillRewardItems), new Action<TYPE_ERROR_MSG>(OnError_GetSkillRewardItems));
  }

  private void OnClick_Gacha()
  {
    var panelGatcha = PopupControl.OpenPopup(TYPE_POPUP.gatcha, gameObject) as PanelGatcha;
    panelGatcha.Init(OnSelectGatchaResult);
  }

  private void OnSelectGatchaResult(GatchaType _gatchaType, int _gatchaItemID)
  {
  }

  private void OnClick_DailyReward()
  {
    PopupControl.OpenPopup(TYPE_POPUP.rewardSpin, gameObject);
  }

  private void OnClick_Home()
  {
    var panelFriendInfo = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, gameObject) as PanelFriendInfo;
    panelFriendInfo.Init(G.ME);
  }

  private void OnClick_Collection()
  {
  }
  #endregion

  #region 응답
  private void OnSuccess_GetSkillRewardItems(Dictionary<string, object> _json)
  {
    // Records one use of POT before closing the block and playing the collecting animation.
    AnalyticService.TrackUse("POT", 1, string.Empty);
    PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    skillRewardItems.PlayGettingAct();
  }

  private void OnError_GetSkillRewardItems(TYPE_ERROR_MSG _type)
  {
    PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    // Any error from POT_GET sends the player back to the title scene.
    SceneChanger.ChangeToTitle();
  }
  #endregion
}
