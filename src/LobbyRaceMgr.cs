/*
 * Runs the race area of the lobby. On Init it finds the race UI, turns the center toward the
 * origin and resets the three podiums, filling them only when the race menu is unlocked. It always
 * builds the rank, duel and race object buttons, left inactive while locked, and only when
 * unlocked loads the player's own car and pet models. Screen touches reach OnPress and OnClick,
 * which raycast into the scene and forward to whichever ObjectButton was hit. Car or pet change
 * events reload those models through asynchronous bundle loads, and SetActive switches the 2D UI,
 * buttons, player pivots and podium animations together.
 */
using System.Collections.Generic;
using UnityEngine;

public class LobbyRaceMgr : LobbySceneMgrBase
{
    /// <summary>
    /// Root of the 2D race UI; every 2D button path given to InitObjectBtn is looked up below it.
    /// </summary>
    GameObject raceRoot;
    Camera cam;
    GameObject myCubie;
    GameObject myPet;
    Transform myCubieParent;
    Transform myPetParent;
    /// <summary>
    /// Always holds three entries in the order rank, duel, race; an entry is null when its button
    /// was disabled or its 3D object was missing, so every loop over it must skip nulls.
    /// </summary>
    List<ObjectButton> objectButtons;
    GameObject uilock;
    /// <summary>
    /// Found at the same paths InitMyCubieAndPet later uses as model parents, so switching these
    /// off also hides the loaded car and pet under them.
    /// </summary>
    GameObject myCubieShadow;
    GameObject myPetShadow;
    GameObject objPvp;
    GameObject objRank;
    GameObject objPumpkinRace;
    GameObject objBtnPvp;

    /// <summary>
    /// 탑랭커에 보여질 최대 수
    /// </summary>
    readonly int TOP_RANK_COUNT = 3;
    /// <summary>
    /// Maps each podium Animation to the clip it was started with, so RevertTopRankerAni can start
    /// exactly those clips again.
    /// </summary>
    Dictionary<Animation, string> topRankerAniInfos = new Dictionary<Animation, string>();

    /// <summary>
    /// 로딩 유틸
    /// </summary>
    string currentCarBundleName; //이 번들 이름에 해당하는 car.mid모델이 로딩되고 있어야 합니다.
    /// <summary>
    /// Both names are written before each load starts and compared inside the load callback, so a
    /// bundle that finishes after a newer request is ignored.
    /// </summary>
    string currentPetBundleName; //이 번들 이름에 해당하는 pet.mid모델이 로딩되고 있어야 합니다.

    /// <summary>
    /// Order matters: cam must be stored before the podiums and buttons are built because both pass
    /// it on, and a locked menu returns before InitMyCubieAndPet, leaving myCubieParent,
    /// myPetParent and both models null.
    /// </summary>
    public void Init(Transform _uiRoot, Camera _cam)
    {
        // UI Init
        raceRoot = _uiRoot.FindChild("Race").gameObject;

        // Model Init
        SetSceneModel(transform);

        this.cam = _cam;
        InitCenter();
        InitTopRankCubies(TG.NavUnlock(LOCK_NAV.Race));

        // When locked, the lock overlay is shown and the player's own car and pet are never
        // loaded.
        if (InitLock())
        {
            return;
        }

        InitMyCubieAndPet();
    }

    public override void SetActive(bool _enabled)
    {
        raceRoot.SetActive(_enabled);
        // The model flag is always the opposite of the 2D race UI flag.
        ShowModel(!_enabled);

        // While locked, the button list holds only nulls and InitLock already hid the pivots, so
        // only the UI root and the model are switched.
        if (!(TG.NavUnlock(LOCK_NAV.Race)))
        {
            return;
        }

        SetMyCharacterShadow(_enabled);

        for (int i = 0; i < objectButtons.Count; i++)
        {
            // Null entries come from InitObjectBtn for disabled buttons or missing 3D objects.
            if (null == objectButtons[i])
            {
                continue;
            }

            objectButtons[i].SetActive(_enabled);
        }

        //처음 로비에 진입을 위해 씬을 안보여주고 있을때(_enabled == true && isSpSceneLoading == false) 타운 => 레이스 씬 순서로 연출이실행되면 탑랭커 애니메이션이 실행 도중에 레이스씬이 비활성화 됩니다. 그러면 탑랭커 애니메이션이 멈추기 때문에 방어 코드를 해놨습니다.
        if (_enabled)
        {
            RevertTopRankerAni();
        }
    }

    public Transform GetCenter()
    {
        return transform.parent.FindChild("Center");
    }

    public void OnPress(Vector2 _screenPos, bool _isDown)
    {
        // The Vector2 becomes a Vector3 with z = 0; Physics.Raycast reports only the nearest
        // collider, so any collider in front of a button keeps it from being pressed.
        Ray ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            ObjectButton objectButton = hit.transform.GetComponent<ObjectButton>();

            if (null != objectButton)
            {
                objectButton.OnPress(_isDown);
            }
        }
    }

    public void OnClick(Vector2 _screenPos)
    {
        // Same ray test as OnPress, so the click goes to whatever button lies under the given
        // position, whichever one received the press.
        Ray ray = cam.ScreenPointToRay(new Vector2(_screenPos.x, _screenPos.y));
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            ObjectButton objectButton = hit.transform.GetComponent<ObjectButton>();

            if (null != objectButton)
            {
                objectButton.OnClick();
            }
        }
    }

    void Awake()
    {
        // Both listeners are removed in OnDestroy; the handlers themselves ignore events while the
        // race menu is locked.
        G.ED.AddEventListener<EUIEvent>(
            CubieEventType.CHANGE_MY_CUBIE_ON_UI,
            OnChangeMyCubieOnUI);

        G.ED.AddEventListener<EUIEvent>(
            CubieEventType.CHANGE_MY_PET_ON_UI,
            OnChangeMyPetOnUI);


        myCubieShadow = transform.FindChild(
            "LobbyPart_Race/UI/P_RaceCubiePet/AniBase/Dummy_Cha/PivotCubie"
        ).gameObject;

        myPetShadow = transform.FindChild(
            "LobbyPart_Race/UI/P_RaceCubiePet/AniBase/Dummy_Pet001/PivotPet"
        ).gameObject;

        objPvp = transform.FindChild(
            "LobbyPart_Race/UI/P_a00_Btn_Pvp2"
        ).gameObject;

        objRank = transform.FindChild(
            "LobbyPart_Race/UI/P_a00_Btn_PvpRank"
        ).gameObject;

        objPumpkinRace = transform.FindChild(
            "LobbyPart_Race/UI/P_a00_Pumpkin_Race"
        ).gameObject;

        // The duel object starts shown and the pumpkin race object hidden.
        objPvp.SetActive(true);
        objPumpkinRace.SetActive(false);
        NGUITools.SetActive(objBtnPvp, true);
    }

    void OnDestroy()
    {
        // G.ED can already be gone during teardown, so removal is skipped instead of dereferencing
        // null.
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(
                CubieEventType.CHANGE_MY_CUBIE_ON_UI,
                OnChangeMyCubieOnUI);

            G.ED.RemoveEventListener<EUIEvent>(
                CubieEventType.CHANGE_MY_PET_ON_UI,
                OnChangeMyPetOnUI);
        }
    }

    void InitCenter()
    {
        Transform center = GetCenter();
        // The center's forward axis now points at world position (0, 0, 0).
        center.LookAt(Vector3.zero);
    }

    void InitObjectButtons(bool _enabled)
    {
        // A fresh list each call; with _enabled false all three entries are null and every 2D twin
        // button is hidden.
        objectButtons = new List<ObjectButton>();

        objectButtons.Add(InitObjectBtn<ObjectButton>(
            "LobbyPart_Race/UI/P_a00_Btn_PvpRank",
            "Center/BtnPvpRank",
            new Vector2(0, 0),
            OnClick_Rank,
            _enabled));

        // The duel button gets the Race2ObjButton subtype; the rank and race buttons use the plain
        // ObjectButton.
        objectButtons.Add(InitObjectBtn<Race2ObjButton>(
            "LobbyPart_Race/UI/P_a00_Btn_Pvp2",
            "Center/BtnPvp2",
            new Vector2(0, 0),
            OnClick_Vs,
            _enabled));

        objectButtons.Add(InitObjectBtn<ObjectButton>(
            "LobbyPart_Race/UI/P_a00_Btn_Pvp5",
            "Center/BtnPvp5",
            new Vector2(0, 0),
            OnClick_Race,
            _enabled));
    }

    /// <summary>
    /// 타운에서 레이스로 넘어오는, 포탈의 문을 여는것으로 일시적인 락(2015.05.14)
    /// </summary>
    bool InitLock()
    {
        bool isLock = !TG.NavUnlock(LOCK_NAV.Race);
        uilock = raceRoot.transform.FindChild("Lock").gameObject;

        NGUITools.SetActive(uilock, isLock);

        // Built disabled while locked, so their 2D buttons and Show_New badges stay hidden.
        InitObjectButtons(!isLock);

        if (isLock)
        {
            // Hides the pivots before any model could be parented to them.
            SetMyCharacterShadow(false);
        }
        return isLock;
    }

    void InitMyCubieAndPet()
    {
        myCubieParent = transform.FindChild(
            "LobbyPart_Race/UI/P_RaceCubiePet/AniBase/Dummy_Cha/PivotCubie"
        );

        myPetParent = transform.FindChild(
            "LobbyPart_Race/UI/P_RaceCubiePet/AniBase/Dummy_Pet001/PivotPet"
        );

        // Both loads run asynchronously, so either model may appear first.
        CreateMyCubie();
        CreateMyPet();
    }

    void InitTopRankCubies(bool _isOpen)
    {
        // Index i holds rank i + 1: the first ranker goes to Podium02, the second to Podium03, the
        // third to Podium; the list must have at least TOP_RANK_COUNT paths.
        List<string> cp_model_paths = new List<string>()
        {
            "LobbyPart_Race/UI/P_a00_Btn_PvpRank/AniModel/Podium02/001/Pivot"
            ,"LobbyPart_Race/UI/P_a00_Btn_PvpRank/AniModel/Podium03/002/Pivot"
            ,"LobbyPart_Race/UI/P_a00_Btn_PvpRank/AniModel/Podium/003/Pivot"
        };

        List<Transform> cp_model_pivots = new List<Transform>();

        for (int i = 0; i < TOP_RANK_COUNT; i++)
        {
            string path = cp_model_paths[i];
            Transform t = transform.FindChild(path);

            // All podium pivots start hidden, and only those that receive a ranker are switched
            // back on.
            t.gameObject.SetActive(false);
            cp_model_pivots.Add(t);
        }

        // When locked, the podiums stay empty and RaceTopRankInfoManager.Init is never called, so
        // its widgets stay hidden from its own Awake.
        if (!_isOpen)
        {
            return;
        }

        if (G.LOBBY_RAC.ranks.IsNullOrEmpty())
        {
            // With no ranking data the info manager still gets Init(null), which hides all its
            // pivots.
            GetComponent<RaceTopRankInfoManager>().Init(null, cam);
            return;
        }

        List<DUser> ranks = new List<DUser>();
        Dictionary<int, List<Animation>> animations = new Dictionary<int, List<Animation>>();

        // At most TOP_RANK_COUNT rankers are copied, in the order given, which
        // RaceTopRankInfoManager expects to be best first.
        for (int i = 0; i < G.LOBBY_RAC.ranks.Count; i++)
        {
            if (TOP_RANK_COUNT <= i)
            {
                break;
            }

            ranks.Add(G.LOBBY_RAC.ranks[i]);

            int carMid = G.LOBBY_RAC.ranks[i].carMid;
            string cp_path = PrefabUtil.GetCarModel(carMid, TYPE_CP_MODEL.panel);
            Transform pivot = cp_model_pivots[i];
            pivot.gameObject.SetActive(true);
            GameObject cp = CreateCP(pivot, cp_path);
            Animation anim = cp.GetComponentInChildren<Animation>();

            // Animations are grouped by car model id so rankers driving the same car get different
            // clips.
            if (!animations.ContainsKey(carMid))
            {
                animations.Add(carMid, new List<Animation>());
            }

            animations[carMid].Add(anim);
        }

        GetComponent<RaceTopRankInfoManager>().Init(ranks, cam);

        #region 멈치 아이템
        // A clip is picked by a ranker's position within its car group, not by rank. Example:
        // ranks 1 and 3 drive the car whose id equals G.UP_MO.mounchiCarForCp.mid and rank 2
        // drives another car; ranks 1 and 3 play Pause and Run, rank 2 plays Clear. Three entries
        // per set cover the at most three rankers.
        List<string> noneMounchiSet = new List<string>() { "Clear", "Pause", "Run" };
        List<string> mounchiSet = new List<string>() { "Pause", "Run", "Run" };

        foreach (KeyValuePair<int, List<Animation>> kv in animations)
        {
            for (int i = 0; i < kv.Value.Count; i++)
            {
                Animation ani = kv.Value[i];

                if (kv.Key == G.UP_MO.mounchiCarForCp.mid)
                {
                    ani.Play(mounchiSet[i]);
                    topRankerAniInfos.Add(ani, mounchiSet[i]);
                }
                else
                {
                    ani.Play(noneMounchiSet[i]);
                    topRankerAniInfos.Add(ani, noneMounchiSet[i]);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Does nothing when InitTopRankCubies stored no clips, as when locked or without ranks.
    /// </summary>
    void RevertTopRankerAni()
    {
        foreach (KeyValuePair<Animation, string> kv in topRankerAniInfos)
        {
            Animation ani = kv.Key;
            string aniName = kv.Value;

            ani.Play(aniName);
        }
    }

    ObjectButton InitObjectBtn<T>(
        string _objectPath,
        string btn2DPath,
        System.Action _onClick,
        bool _enabled) where T : ObjectButton
    {
        // Shorthand for the overload below with a zero screen offset.
        return InitObjectBtn<T>(_objectPath, btn2DPath, Vector2.zero, _onClick, _enabled);
    }

    ObjectButton InitObjectBtn<T>(
        string _objectPath,
        string btn2DPath,
        Vector2 _offset,
        System.Action _onClick,
        bool _enabled) where T : ObjectButton
    {
        // Both paths are relative: the 2D button lies under raceRoot and the 3D target under this
        // object.
        UIButton btn2d = raceRoot.transform.FindChild(btn2DPath).GetComponent<UIButton>();
        Transform target = transform.FindChild(_objectPath);

        // A missing 3D object is handled like a disabled button: the 2D twin and any Show_New
        // badge are hidden, and null goes into the list.
        if (null == target || !(_enabled))
        {
            btn2d.gameObject.SetActive(false);

            if (null != target)
            {
                Transform New_Badge = target.transform.FindChild("Show_New");

                if (null != New_Badge)
                {
                    New_Badge.gameObject.SetActive(false);
                }
            }

            return null;
        }

        // AddComponent<T> attaches the concrete subtype; Init links it to its 2D button, the
        // offset, the camera and the click action.
        ObjectButton objBtn = (ObjectButton)target.gameObject.AddComponent<T>();
        objBtn.Init(btn2d, _offset, cam, _onClick);

        return objBtn;
    }

    void SetMyCharacterShadow(bool _enabled)
    {
        myCubieShadow.SetActive(_enabled);
        myPetShadow.SetActive(_enabled);
    }

    void CreateMyCubie() //여러 번 호출시 알아서 기존 모델은 Destroy됩니다.
    {
        // Recorded before the load so the callback can tell if a newer car was requested; if the
        // car changes twice quickly, only the latest bundle replaces myCubie.
        currentCarBundleName = AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid);
        AssetBundleManager.instance.LoadBundle(currentCarBundleName, (_bundle) =>
        {
            if (null == _bundle || _bundle.name != currentCarBundleName)
            {
                return;
            }

            // The old model is destroyed only once its replacement is ready, so the previous car
            // stays visible while loading.
            Destroy(myCubie);
            myCubie = CreateCP(myCubieParent, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel));
            // Sent after every rebuild, carrying the new model tagged with LobbySceneType.Race.
            G.DispatchEvent(EventCreator.CreateLobbyCubie(LobbySceneType.Race, myCubie));
        });
    }

    void CreateMyPet()//여러 번 호출시 알아서 기존 모델은 Destroy됩니다.
    {
        // Mirrors CreateMyCubie with its own bundle name, so a car load and a pet load never
        // cancel each other.
        currentPetBundleName = AssetBundleSettings.instance.GetPetBundleName(G.ME.pet.mid);
        AssetBundleManager.instance.LoadBundle(currentPetBundleName, (_bundle) =>
        {
            if (null == _bundle || _bundle.name != currentPetBundleName)
            {
                return;
            }

            Destroy(myPet);
            myPet = CreateCP(myPetParent, PrefabUtil.GetPetModel(G.ME.pet.mid, TYPE_CP_MODEL.panel));
            G.DispatchEvent(EventCreator.CreateLobbyPet(LobbySceneType.Race, myPet));
        });
    }

    /// <summary>
    /// 번들에 의존성이 없으므로, 컬링은 생각 안해도 됨
    /// </summary>
    GameObject CreateCP(Transform _parent, string _path)
    {
        // The model comes from the unit bundle named for its path; the local transform is then
        // reset so it sits exactly on the pivot, and it is put on layer 5.
        GameObject cp = ResourceUtil.CreateGameObject(_parent, _path, AssetBundleSettings.instance.GetUnitBundleName(_path));
        cp.transform.localPosition = Vector3.zero;
        cp.transform.localRotation = Quaternion.identity;
        cp.transform.localScale = Vector3.one;
        cp.SetLayer(5);

        return cp;
    }

    void OnClick_Vs()
    {
        PopupControl.OpenPopup(TYPE_POPUP.gameReadyRace2, gameObject);
    }

    void OnClick_Race()
    {
        // With race battery available the selection opens at once; otherwise the battery popup
        // opens and gets the same action as its callback.
        if (G.BATTERY.CanUse(TYPE_BATTERY.race))
        {
            PanelGameReadyControl.OpenRace5Select();
        }
        else
        {
            PanelKeyBase panel = PopupControl.OpenPopup(TYPE_POPUP.batteryRace) as PanelKeyBase;
            panel.Init(() => PanelGameReadyControl.OpenRace5Select());
        }
    }

    void OnClick_Rank()
    {
        PopupControl.OpenPopup(TYPE_POPUP.gameRaceRank, gameObject);
    }

    void OnChangeMyCubieOnUI(EUIEvent _e)
    {
        // Ignored while locked because InitMyCubieAndPet never ran, so there is no parent for a
        // new model.
        if (!(TG.NavUnlock(LOCK_NAV.Race))) return;
        CreateMyCubie();
    }

    void OnChangeMyPetOnUI(EUIEvent _e)
    {
        if (!(TG.NavUnlock(LOCK_NAV.Race))) return;
        CreateMyPet();
    }
}
