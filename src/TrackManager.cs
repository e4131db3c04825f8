/*
 * Collects a track's scene objects into lists when the track loads, builds pools for projectiles,
 * coins and item shadows, and answers position and floor queries during a race. It also turns
 * obstacles into pickup items on request. The constructor only creates the dictionaries. Init must
 * run next, because it fills every list the other methods read. StartRace starts the objects
 * marked to start on their own. Items created at runtime join the same lists that CheckRemoved
 * prunes before each item or obstacle sweep.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackManager
{
    #region Param
    /// <summary>
    /// Pool sizes for modes other than adventureBoss are one object each. InitCoinPool and
    /// InitShadowPool pick the BOSS_ counts instead when the mode is adventureBoss.
    /// </summary>
    private readonly int COIN_POOL_COUNT = 1;
    private readonly int BIG_COIN_POOL_COUNT = 1;
    private readonly int ITEM_SHADOW_COUNT = 1;
    private readonly int BOSS_COIN_POOL_COUNT = 40;
    private readonly int BOSS_BIG_COIN_POOL_COUNT = 10;
    private readonly int BOSS_ITEM_SHADOW_COUNT = 3;
    /// <summary>
    /// Only the first shadow type (shadow501) uses this count in boss mode. The other small shadows
    /// and all big shadows use BOSS_ITEM_SHADOW_COUNT.
    /// </summary>
    private readonly int BOSS_ITEM_SHADOW_1_COUNT = 40;

    GameModeBase ctlGame;
    GameObject track;
    StageSetting setting;
    /// <summary>
    /// The lowest y of any "road" or "moving" object, minus 2. IsFalling and yMin compare against
    /// it.
    /// </summary>
    float deadPos;
    /// <summary>
    /// Used as a set of rounded "map" tile positions. The value is always true, and only key
    /// presence is checked.
    /// </summary>
    Dictionary<Vector3, bool> mapTiles;
    SignStart startSign;
    SignEnd endSign;
    List<SignCheck> signCheckList;
    List<SignBase> signList;
    List<MovingBlock> movingList;
    /// <summary>
    /// Maps each "moving"-tagged child transform to the MovingBlock that owns it. This lets
    /// GetMovingFloor turn a raycast hit into its block with one lookup.
    /// </summary>
    Dictionary<Transform, MovingBlock> movingBlockInfos;
    List<ItemCoin> coinList;
    List<ItemScore> scoreList;
    List<ItemBattery> batteryList;
    List<FieldItemBase> itemList;
    List<ObstacleControl> obsControlList;
    List<Obstacle> obsMovingList;
    List<Obstacle> obsTargetList;
    /// <summary>
    /// Bullet-target obstacles registered at runtime through AddObsTarget. These are kept apart
    /// from obsTargetList, which is gathered once in Init.
    /// </summary>
    List<Obstacle> obsSpawnedList;
    ParticleTimer[] particleList;
    List<SignTurn> signTurnList;
    List<SignTutorial2> signTutorialList;
    GameObject coin;
    GameObject bigCoin;
    /// <summary>
    /// Keyed by the int value of TYPE_ITEM_SHADOW. Each value is the pooled shadow prefab that
    /// CreateItemShadow spawns from.
    /// </summary>
    Dictionary<int, GameObject> itemShadows;
    Dictionary<int, GameObject> bigItemShadows;
    /// <summary>
    /// Tutorial groups hidden by SetDeactiveTutorialSign. SetActiveTutorialSign shows them again
    /// and then forgets them.
    /// </summary>
    List<int> signTutorialGroups = new List<int>();
    #endregion

    #region Get & Setter
    /// <summary>
    /// Filled in Init from "obstacle"-tagged objects that carry a BossControl. The boss property
    /// returns the first entry.
    /// </summary>
    public List<BossControl> bossControlList { get; private set; }
    #endregion

    #region Initialize
    /// <summary>
    /// Only the dictionaries are created here. Every list stays null until Init, so calling other
    /// methods first fails.
    /// </summary>
    public TrackManager(GameModeBase _ctlGame)
    {
        ctlGame = _ctlGame;
        movingBlockInfos = new Dictionary<Transform, MovingBlock>();
        itemShadows = new Dictionary<int, GameObject>();
        bigItemShadows = new Dictionary<int, GameObject>();
    }

    /// <summary>
    /// Tag and type searches cover the whole scene, not only the children of _track. Unity returns
    /// only active objects from them, so the track must be loaded and active when this runs.
    /// </summary>
    public void Init(GameObject _track)
    {
        track = _track;
        setting = track.GetComponent<StageSetting>();
        setting.CreateWeatherEffect();

        // The large start value lets the first real y win the Mathf.Min. For example, a road at
        // y=0 and a moving block at y=-3 leave deadPos at -3, then -5 after the margin.
        deadPos = 9999999F;
        GameObject[] list = GameObject.FindGameObjectsWithTag("road");
        list = list.Concat(GameObject.FindGameObjectsWithTag("moving"));
        Transform tf;
        foreach (GameObject p in list) {
            tf = p.GetComponent<Transform>();
            deadPos = Mathf.Min(deadPos, tf.position.y);
        }
        deadPos -= 2F;

        mapTiles = new Dictionary<Vector3, bool>();
        list = GameObject.FindGameObjectsWithTag("map");
        foreach (GameObject p in list) {
            tf = p.GetComponent<Transform>();
            // Positions are rounded with ToRound so that a rounded car position in IsLocatedOnRoad
            // matches the key despite float drift.
            mapTiles[tf.position.ToRound()] = true;
        }

        // CreateSign runs first so startSign and endSign are set. A spawned end sign is
        // deactivated, so FindObjectsOfType, which skips inactive objects, does not add it to
        // signList.
        CreateSign();
        signCheckList = new List<SignCheck>(GameObject.FindObjectsOfType<SignCheck>());
        signList = new List<SignBase>(GameObject.FindObjectsOfType<SignBase>());

        coinList = new List<ItemCoin>();
        list = GameObject.FindGameObjectsWithTag("coin");
        foreach (GameObject p in list) {
            coinList.Add(p.GetComponent<ItemCoin>());
        }
        scoreList = new List<ItemScore>();
        list = GameObject.FindGameObjectsWithTag("score");
        foreach (GameObject p in list) {
            scoreList.Add(p.GetComponent<ItemScore>());
        }
        batteryList = new List<ItemBattery>();
        list = GameObject.FindGameObjectsWithTag("battery");
        foreach (GameObject p in list) {
            batteryList.Add(p.GetComponent<ItemBattery>());
        }
        itemList = new List<FieldItemBase>();
        list = GameObject.FindGameObjectsWithTag("field_item");
        foreach (GameObject p in list) {
            itemList.Add(p.GetComponent<FieldItemBase>());
        }

        // Targets of SignTriggerStart signs are collected here. Anything listed is started by its
        // sign instead of by StartRace, so it gets autoStart false below.
        List<MovingBlock> blockLazyList = new List<MovingBlock>();
        List<ObstacleControl> obsLazyList = new List<ObstacleControl>();
        List<Obstacle> movingLazyList = new List<Obstacle>();
        list = GameObject.FindGameObjectsWithTag("sign");
        foreach (GameObject p in list) {
            SignTriggerStart sign = p.GetComponent<SignTriggerStart>();
            if (sign != null) {
                foreach (GameObject tp in sign.targetList) {
                    ObstacleControl obs = tp.GetComponent<ObstacleControl>();
                    if (obs != null) {
                        obsLazyList.Add(obs);
                    }
                    Obstacle mObs = tp.GetComponent<Obstacle>();
                    if (mObs != null) {
                        movingLazyList.Add(mObs);
                    }
                    MovingBlock block = tp.GetComponent<MovingBlock>();
                    if (block != null) {
                        blockLazyList.Add(block);
                    }
                }
            }
        }
        movingList = new List<MovingBlock>();
        list = GameObject.FindGameObjectsWithTag("moving_holder");
        foreach (GameObject p in list) {
            MovingBlock block = p.GetComponent<MovingBlock>();
            if (block != null) {
                block.Init(ctlGame);
                // A block that is a trigger target gets autoStart false and stays out of
                // movingList. Only the other blocks are started in StartRace.
                block.autoStart = (blockLazyList.IndexOf(block) > -1) ? false : true;
                if (block.autoStart) {
                    movingList.Add(block);
                }
            }
        }
        InitMovingBlockInfos();

        bossControlList = new List<BossControl>();
        obsControlList = new List<ObstacleControl>();
        obsMovingList = new List<Obstacle>();
        obsTargetList = new List<Obstacle>();
        list = GameObject.FindGameObjectsWithTag("obstacle");
        foreach (GameObject p in list) {
            // One obstacle object can carry several of these components, so it can land in more
            // than one list.
            if (p.GetComponent<BossControl>() != null) {
                bossControlList.Add(p.GetComponent<BossControl>());
            }
            if (p.GetComponent<ObstacleControl>() != null) {
                ObstacleControl obs = p.GetComponent<ObstacleControl>();
                obs.autoStart = (obsLazyList.IndexOf(obs) > -1) ? false : true;
                if (obs.autoStart) {
                    obsControlList.Add(obs);
                }
            }
            if (p.GetComponent<Obstacle>() != null) {
                Obstacle obs = p.GetComponent<Obstacle>();
                // A moving obstacle joins obsMovingList only if it is moveable and not a trigger
                // target. Bullet targets join obsTargetList whether or not they start on their
                // own.
                obs.movingAutoStart = (movingLazyList.IndexOf(obs) > -1) ? false : true;
                if (obs.isMoveable && obs.movingAutoStart) {
                    obsMovingList.Add(obs);
                }
                if (obs.isBulletTarget) {
                    obsTargetList.Add(obs);
                }
            }
        }
        obsSpawnedList = new List<Obstacle>();

        particleList = GameObject.FindObjectsOfType<ParticleTimer>();

        signTurnList = new List<SignTurn>();
        signTutorialList = new List<SignTutorial2>(GameObject.FindObjectsOfType<SignTutorial2>());

        // Projectile prefabs are shared by name: one pool per distinct name, then each
        // ObstacleControl gets that shared prefab. For example, three obstacles firing the same
        // projectile give one pool and three InitPool calls.
        Dictionary<string, GameObject> projectiles = new Dictionary<string, GameObject>();
        Dictionary<string, int> pilCounts = new Dictionary<string, int>();
        List<ObstacleControl> pilObsList = new List<ObstacleControl>();
        list = GameObject.FindGameObjectsWithTag("obstacle");
        foreach (GameObject obj in list) {
            ObstacleControl obs = obj.GetComponent<ObstacleControl>();
            if (obs != null && obs.projectile != null) {
                if (!projectiles.Has(obs.projectile.name)) {
                    projectiles[obs.projectile.name] = obs.projectile;
                    pilCounts[obs.projectile.name] = 0;
                }
                pilObsList.Add(obs);
            }
        }
        // Pools are created only if some obstacle has a projectile. Each prefab's size comes from
        // its pilCounts entry.
        if (pilObsList.Count > 0) {
            foreach (KeyValuePair<string, int> item in pilCounts) {
                projectiles[item.Key].CreatePool(item.Value);
            }
            foreach (ObstacleControl obs in pilObsList) {
                obs.InitPool(projectiles[obs.projectile.name]);
            }
        }
        // These collections are only needed while the pools are set up.
        projectiles.Clear();
        projectiles = null;
        pilCounts.Clear();
        pilCounts = null;
        pilObsList.Clear();
        pilObsList = null;

        // Bosses are pooled the same way as obstacles, but with their own pool size per prefab
        // name.
        Dictionary<string, GameObject> pPrefabs = new Dictionary<string, GameObject>();
        Dictionary<string, int> pPilCounts = new Dictionary<string, int>();
        List<BossControl> pBossList = new List<BossControl>();
        foreach (BossControl boss in bossControlList) {
            if (boss.projectile != null) {
                if (!pPrefabs.Has(boss.projectile.name)) {
                    pPrefabs[boss.projectile.name] = boss.projectile;
                    pPilCounts[boss.projectile.name] = 0;
                }
                // The pool size is the largest limit among bosses sharing a prefab, with 20 used
                // when a limit is zero or negative. For example, limits 5 and 0 give max(5, 20) =
                // 20, while limits 30 and 10 give 30.
                pPilCounts[boss.projectile.name] = Mathf.Max(pPilCounts[boss.projectile.name], boss.projectileLimit > 0 ? boss.projectileLimit : 20);
                pBossList.Add(boss);
            }
        }
        if (pBossList.Count > 0) {
            foreach (KeyValuePair<string, int> item in pPilCounts) {
                pPrefabs[item.Key].CreatePool(item.Value);
            }
            foreach (BossControl boss in pBossList) {
                boss.InitPool(pPrefabs[boss.projectile.name]);
            }
        }
        pPrefabs.Clear();
        pPrefabs = null;
        pPilCounts.Clear();
        pPilCounts = null;
        pBossList.Clear();
        pBossList = null;

        // These pools depend on ctlGame.mode, so ctlGame must be set up by now.
        InitCoinPool();
        InitShadowPool();
    }

    void InitCoinPool()
    {
        // The prefabs are kept in fields because CreateItem spawns coins from them later.
        coin = ResourceUtil.Load<GameObject>(PrefabUtil.GetFieldItem(TYPE_ITEM.coin));
        bigCoin = ResourceUtil.Load<GameObject>(PrefabUtil.GetFieldItem(TYPE_ITEM.coinBig));

        if (ctlGame.mode == TYPE_GAME_MODE.adventureBoss) {
            coin.CreatePool(BOSS_COIN_POOL_COUNT);
            bigCoin.CreatePool(BOSS_BIG_COIN_POOL_COUNT);
        } else {
            coin.CreatePool(COIN_POOL_COUNT);
            bigCoin.CreatePool(BIG_COIN_POOL_COUNT);
        }
    }

    void InitShadowPool()
    {
        // There are four shadow sizes. Index 0 (shadow501) gets its own count, separate from the
        // others.
        int[] ItemShadowType = {(int)TYPE_ITEM_SHADOW.shadow501,
                                (int)TYPE_ITEM_SHADOW.shadow502,
                                (int)TYPE_ITEM_SHADOW.shadow503,
                                (int)TYPE_ITEM_SHADOW.shadow504
                               };
        int etcShadowCnt = 0;
        int normalShadow1Cnt = 0;
        // In boss mode, shadow501 pools 40 and the other small shadows and all big shadows pool 3
        // each. In every other mode, each pool gets 1.
        if (ctlGame.mode == TYPE_GAME_MODE.adventureBoss) {
            etcShadowCnt = BOSS_ITEM_SHADOW_COUNT;
            normalShadow1Cnt = BOSS_ITEM_SHADOW_1_COUNT;
        } else {
            etcShadowCnt = ITEM_SHADOW_COUNT;
            normalShadow1Cnt = ITEM_SHADOW_COUNT;
        }

        GameObject shadow = null;
        GameObject shadowBig = null;
        for (int i = 0; i < ItemShadowType.Length; i++) {
            shadow = ResourceUtil.Load<GameObject>(PrefabUtil.GetItemShadow(ItemShadowType[i]));
            shadowBig = ResourceUtil.Load<GameObject>(PrefabUtil.GetItemShadowBig(ItemShadowType[i]));
            if (i == 0) {
                shadow.CreatePool(normalShadow1Cnt);
            } else {
                shadow.CreatePool(etcShadowCnt);
            }
            shadowBig.CreatePool(etcShadowCnt);
            // Dictionary.Add throws on a duplicate key, so this must run only once per
            // TrackManager.
            itemShadows.Add(ItemShadowType[i], shadow);
            bigItemShadows.Add(ItemShadowType[i], shadowBig);
        }
    }

    void InitMovingBlockInfos()
    {
        // This finds the first StageSetting in the scene rather than reading the track's field of
        // the same name.
        var setting = GameObject.FindObjectOfType<StageSetting>().transform;

        // Only a direct child named "_Moving" is searched. Without one, the map stays empty and
        // GetMovingFloor returns null every time.
        Transform _movingTr = setting.FindChild("_Moving");
        if (null == _movingTr) {
            return;
        }

        int movingChildCnt = _movingTr.childCount;
        MovingBlock _movingBlock = null;
        Transform _tr = null;
        for (int i = 0; i < movingChildCnt; ++i) {
            _movingBlock = _movingTr.GetChild(i).GetComponent<MovingBlock>();
            if (null == _movingBlock) {
                continue;
            }
            int childCnt = _movingBlock.transform.childCount;
            for (int ii = 0; ii < childCnt; ++ii) {
                _tr = _movingBlock.transform.GetChild(ii);
                // Only direct children tagged "moving" are mapped. Calling this method a second
                // time would throw on Add for each child already in the map.
                if ("moving" == _tr.tag) {
                    movingBlockInfos.Add(_tr, _movingBlock);
                }
            }
        }
    }

    public void UpdateWeather()
    {
        setting.UpdateWeather();
    }
    #endregion

    #region Method
    public void ShowTrack()
    {
        track.SetActive(true);
    }

    public void HideTrack()
    {
        track.SetActive(false);
    }

    public void DestroyTrack()
    {
        GameObject.Destroy(track);
    }

    /// <summary>
    /// Only objects with autoStart set made it into these lists, except bosses, which are all
    /// started. Particles are filtered here by their own autoStart flag.
    /// </summary>
    public void StartRace()
    {
        for (int i = 0; i < movingList.Count; i++) {
            movingList[i].LazyStart();
        }
        for (int i = 0; i < bossControlList.Count; i++) {
            bossControlList[i].LazyStart();
        }
        for (int i = 0; i < obsControlList.Count; i++) {
            obsControlList[i].LazyStart();
        }
        for (int i = 0; i < obsMovingList.Count; i++) {
            obsMovingList[i].LazyStart();
        }
        foreach (ParticleTimer p in particleList) {
            if (p.autoStart) {
                p.LazyStart();
            }
        }
    }

    /// <summary>
    /// This is ignored before Init, for obstacles that are not bullet targets, and for obstacles
    /// already listed.
    /// </summary>
    public void AddObsTarget(Obstacle _obs)
    {
        if (obsSpawnedList == null) {
            return;
        }
        if (_obs.isBulletTarget && obsSpawnedList.IndexOf(_obs) == -1) {
            obsSpawnedList.Add(_obs);
        }
    }

    /// <summary>
    /// Unlike AddObsTarget, there is no null guard, so this needs Init to have run.
    /// </summary>
    public void RemoveObsTarget(Obstacle _obs)
    {
        int idx = obsSpawnedList.IndexOf(_obs);
        if (idx > -1) {
            obsSpawnedList.RemoveAt(idx);
        }
    }

    /// <summary>
    /// A SignStart must exist in the scene, since it is used without a null check. The start sign's
    /// name needs at least two characters for the Substring call.
    /// </summary>
    void CreateSign()
    {
        startSign = GameObject.FindObjectOfType<SignStart>();
        startSign.ctlGame = ctlGame;

        endSign = GameObject.FindObjectOfType<SignEnd>();
        // When the scene has no SignEnd, one is loaded under the start sign's parent at its exact
        // pose. The "_R" variant is used when the start sign's name ends in "_R". It stays
        // inactive until ReplaceStartSignToEndSign.
        if (null == endSign) {
            string path = "GameKit/Signs/P_Sign_00_EndPoint";
            if (startSign.name.Substring(startSign.name.Length - 2) == "_R") {
                path += "_R";
            }
            var tempObj = ResourceUtil.CreateGameObject(startSign.transform.parent, path);
            tempObj.transform.position = startSign.transform.position;
            tempObj.transform.rotation = startSign.transform.rotation;
            endSign = tempObj.GetComponent<SignEnd>();
            endSign.UpdateDirection();
            endSign.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each loop walks backwards so RemoveAt does not skip the next entry. The null checks catch
    /// destroyed Unity objects, and coins are also dropped when their GameObject is inactive.
    /// </summary>
    void CheckRemoved()
    {
        for (int i = coinList.Count - 1; i > -1; i--) {
            if (coinList[i] == null || !coinList[i].gameObject.activeSelf) {
                coinList.RemoveAt(i);
            }
        }
        for (int i = scoreList.Count - 1; i > -1; i--) {
            if (scoreList[i] == null) {
                scoreList.RemoveAt(i);
            }
        }
        for (int i = batteryList.Count - 1; i > -1; i--) {
            if (batteryList[i] == null) {
                batteryList.RemoveAt(i);
            }
        }
        for (int i = itemList.Count - 1; i > -1; i--) {
            if (itemList[i] == null) {
                itemList.RemoveAt(i);
            }
        }
        for (int i = obsTargetList.Count - 1; i > -1; i--) {
            if (obsTargetList[i] == null) {
                obsTargetList.RemoveAt(i);
            }
        }
        for (int i = obsSpawnedList.Count - 1; i > -1; i--) {
            if (obsSpawnedList[i] == null) {
                obsSpawnedList.RemoveAt(i);
            }
        }
    }
    #endregion

    #region Useful Methods
    public Transform baseTransform
    {
        get {
            return track.transform;
        }
    }

    public CubiDoor startDoor
    {
        get {
            return startSign.door;
        }
    }

    public CubiDoor endDoor
    {
        get {
            return endSign.door;
        }
    }

    public Transform slotCamPos
    {
        get {
            return endSign.slotCamPos;
        }
    }

    /// <summary>
    /// In a replay, slot 0 stands on the start sign itself and the other slots shift down by one.
    /// For example, replay index 2 reads otherPosList[1], while non-replay index 2 reads
    /// otherPosList[2].
    /// </summary>
    public Vector3 GetStartPosition(int _idx, bool _isReplay)
    {
        int idx = _idx;
        if (_isReplay) {
            if (_idx == 0) {
                return startSign.transform.position;
            }
            idx = _idx - 1;
        }
        if (idx >= startSign.otherPosList.Length) {
            Debug.LogError(string.Format("GetStartPosition:: replay={0} , idx={1} , length={2}", _isReplay, idx, startSign.otherPosList.Length));
        }
        return startSign.otherPosList[idx].position;
    }

    public Transform startSignTransform
    {
        get {
            return startSign.transform;
        }
    }

    public Transform endSignTransform
    {
        get {
            return endSign.transform;
        }
    }

    /// <summary>
    /// Falls back to the start sign when there is no end sign.
    /// </summary>
    public Transform finishSignTransform
    {
        get {
            return (endSign != null) ? endSign.transform : startSign.transform;
        }
    }

    /// <summary>
    /// Throws if the stage has no BossControl, since it reads index 0 directly.
    /// </summary>
    public BossControl boss
    {
        get {
            return bossControlList[0];
        }
    }

    public float yMin
    {
        get {
            return deadPos;
        }
    }

    /// <summary>
    /// With a separate end sign the course counts as one lap. Otherwise the lap count comes from
    /// StageSetting.
    /// </summary>
    public int lapCount
    {
        get {
            return (endSign != null) ? 1 : setting.lapCount;
        }
    }

    public TYPE_WEATHER weather
    {
        get {
            return setting.weather;
        }
    }

    public List<SignTurn> greatSigns
    {
        get {
            return signTurnList;
        }
    }

    /// <summary>
    /// Only positions strictly below deadPos count as falling.
    /// </summary>
    public bool IsFalling(Transform _tf)
    {
        return _tf.position.y < deadPos;
    }

    /// <summary>
    /// Returns false only when no sign is triggered, the object is grounded, a 0.3-long downward
    /// ray from the position offset by Constants.VEC_UP_0d1 hits LAYER_FLOOR, and the rounded
    /// position is a map tile. Every other case returns true.
    /// </summary>
    public bool IsLocatedOnRoad(Transform _tf, bool _isGrounded)
    {
        RaycastHit hit;
        if (Game.triggeredSign == null && _isGrounded && Physics.Raycast(_tf.position + Constants.VEC_UP_0d1, Vector3.down, out hit, 0.3F, Constants.LAYER_FLOOR)) {
            Vector3 _pos = _tf.position;
            if (mapTiles.Has(_pos.ToRound()))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Casts down from the front-left wheel position, then the front-right one, on any layer. The
    /// first hit that belongs to a mapped moving child decides the result, so FL wins when both hit
    /// blocks.
    /// </summary>
    public MovingBlock GetMovingFloor(Transform _tf, bool _isGrounded, Vector3[] _sidePos)
    {
        if (!_isGrounded) {
            return null;
        }
        // FL and FR side check
        RaycastHit hit;
        if (Physics.Raycast(_sidePos[(int)WHEELS.FL] + Constants.VEC_UP_0d1, Vector3.down, out hit, 0.3F) && movingBlockInfos.ContainsKey(hit.transform)) {
            return movingBlockInfos[hit.transform];
        }
        if (Physics.Raycast(_sidePos[(int)WHEELS.FR] + Constants.VEC_UP_0d1, Vector3.down, out hit, 0.3F) && movingBlockInfos.ContainsKey(hit.transform)) {
            return movingBlockInfos[hit.transform];
        }
        return null;
    }

    /// <summary>
    /// The end sign's wait animation plays as soon as it becomes active in place of the start sign.
    /// </summary>
    public void ReplaceStartSignToEndSign()
    {
        startSign.gameObject.SetActive(false);
        endSign.gameObject.SetActive(true);
        endSign.PlayAni_Wait();
    }

    /// <summary>
    /// A null sign turns every checkpoint off. Otherwise only the touched checkpoint is left on.
    /// </summary>
    public void TouchCheckPoint(SignCheck _sign)
    {
        if (_sign == null) {
            for (int i = signCheckList.Count - 1; i > -1; i--) {
                signCheckList[i].Toggle(false);
            }
        } else {
            for (int i = signCheckList.Count - 1; i > -1; i--) {
                signCheckList[i].Toggle(signCheckList[i] == _sign);
            }
        }
    }

    /// <summary>
    /// Keeps signTurnList free of duplicates. The list is exposed as greatSigns.
    /// </summary>
    public void AddGreatSign(SignTurn _sign)
    {
        if (signTurnList.IndexOf(_sign) == -1) {
            signTurnList.Add(_sign);
        }
    }

    public void ResetSignActionState()
    {
        for (int i = 0; i < signList.Count; i++) {
            signList[i].ClearActionState();
        }
    }

    /// <summary>
    /// Does nothing unless some group was hidden and tutorial signs exist. Signs in every recorded
    /// group are shown, then the record is cleared so the next call shows nothing.
    /// </summary>
    public void SetActiveTutorialSign()
    {
        if (signTutorialGroups.IsNullOrEmpty() || signTutorialList.IsNullOrEmpty()) {
            return;
        }
        foreach (SignTutorial2 s in signTutorialList) {
            if (signTutorialGroups.IndexOf(s.group) > -1) {
                NGUITools.SetActive(s.gameObject, true);
            }
        }
        signTutorialGroups.Clear();
    }

    /// <summary>
    /// The group is recorded once, and all signs in it are hidden, so SetActiveTutorialSign can
    /// restore them later.
    /// </summary>
    public void SetDeactiveTutorialSign(int _group)
    {
        if (signTutorialList.IsNullOrEmpty()) {
            return;
        }
        if (signTutorialGroups.IndexOf(_group) == -1) {
            signTutorialGroups.Add(_group);
        }
        foreach (SignTutorial2 s in signTutorialList) {
            if (s.group == _group) {
                NGUITools.SetActive(s.gameObject, false);
            }
        }
    }
    #endregion

    #region Item
    /// <summary>
    /// The lists are pruned first so that destroyed or inactive entries are not touched.
    /// </summary>
    public void SetItemColliderScale(float _scale)
    {
        CheckRemoved();
        for (int i = 0; i < coinList.Count; i++) {
            coinList[i].SetColliderScale(_scale);
        }
        for (int i = 0; i < scoreList.Count; i++) {
            scoreList[i].SetColliderScale(_scale);
        }
        for (int i = 0; i < batteryList.Count; i++) {
            batteryList[i].SetColliderScale(_scale);
        }
        for (int i = 0; i < itemList.Count; i++) {
            itemList[i].SetColliderScale(_scale);
        }
    }

    /// <summary>
    /// d starts above _dist so any in-range obstacle beats it, and the nearest one wins. For
    /// example, with _dist 5 and distances 6, 3 and 4, the obstacle at 3 is returned. Only the
    /// Init-time targets are searched.
    /// </summary>
    public Obstacle FindClosestObstacle(Vector3 _pos, float _dist)
    {
        CheckRemoved();
        if (obsTargetList.IsNullOrEmpty()) {
            return null;
        }

        float d = _dist + 1.0F;
        Obstacle target = null;
        for (int i = 0; i < obsTargetList.Count; i++) {
            float diff = Vector3.Distance(_pos, obsTargetList[i].pos);
            if (diff <= _dist && diff < d) {
                target = obsTargetList[i];
                d = diff;
            }
        }
        return target;
    }

    /// <summary>
    /// Converts every collider-enabled obstacle within _dist of _pos. Init-time targets are removed
    /// from their list as they are converted. doEvent is taken before the loops, so the end event
    /// fires whenever either list had entries, even if none were in range.
    /// </summary>
    public void ReplaceObs2Item(Vector3 _pos, float _dist, TYPE_ITEM _item)
    {
        CheckRemoved();
        bool doEvent = (0 < obsTargetList.Count || 0 < obsSpawnedList.Count);
        for (int i = obsTargetList.Count - 1; i > -1; i--) {
            Obstacle obs = obsTargetList[i];
            if (!obs.isColliderEnabled) {
                continue;
            }
            if (Vector3.Distance(_pos, obs.pos) > _dist) {
                continue;
            }
            ConvertObstacleToItem(obs, _item);
            obs = null;
            obsTargetList[i] = null;
            obsTargetList.RemoveAt(i);
        }
        for (int i = obsSpawnedList.Count - 1; i > -1; i--) {
            Obstacle obs = obsSpawnedList[i];
            if (!obs.isColliderEnabled) {
                continue;
            }
            if (Vector3.Distance(_pos, obs.pos) > _dist) {
                continue;
            }
            ConvertObstacleToItem(obs, _item);
        }

        if (doEvent) {
            G.DispatchEvent(EventCreator.EndChangingObstacleIntoItem());
        }
    }

    /// <summary>
    /// Converts every collider-enabled spawned obstacle regardless of distance. The end event fires
    /// if the list was non-empty.
    /// </summary>
    public void ReplaceObs2Item(TYPE_ITEM _item)
    {
        CheckRemoved();
        bool doEvent = (0 < obsSpawnedList.Count);
        for (int i = obsSpawnedList.Count - 1; i > -1; i--) {
            Obstacle obs = obsSpawnedList[i];
            if (!obs.isColliderEnabled) {
                continue;
            }
            TYPE_ITEM _type = _item;
            switch (_item) {
            case TYPE_ITEM.coin:
                // On a first play, a coin may be upgraded to a big coin when
                // MathUtil.Chance01(0.5f) passes.
                if (Game.isFirstPlay && MathUtil.Chance01(0.5f))
                    _type = TYPE_ITEM.coinBig;
                break;
            case TYPE_ITEM.score:
            case TYPE_ITEM.battery:
            default:
                break;
            }
            ConvertObstacleToItem(obs, _type);
        }
        if (doEvent) {
            G.DispatchEvent(EventCreator.EndChangingObstacleIntoItem());
        }
    }

    /// <summary>
    /// The new item is parented to the obstacle's parent, or to its grandparent when the parent's
    /// name starts with "PO_Normal". An obstacle with no parent leaves the item at the scene root.
    /// The position is read before DestroyAll is called.
    /// </summary>
    void ConvertObstacleToItem(Obstacle _obs, TYPE_ITEM _item)
    {
        Transform tfObsHolder = _obs.transform;
        Transform tfHolder = null;
        if (tfObsHolder.parent != null) {
            if (tfObsHolder.parent.name.StartsWith("PO_Normal")) {
                tfHolder = tfObsHolder.parent.parent;
            } else {
                tfHolder = tfObsHolder.parent;
            }
        }
        CreateItem(_item, _obs.pos, tfHolder);
        G.DispatchEvent(EventCreator.ChangeObstacleIntoItem(_obs.pos));
        _obs.DestroyAll();
    }

    /// <summary>
    /// Coins come from the pools built in InitCoinPool, while other items are created fresh from
    /// their prefab path. The shadow is placed before the item's InitShadows runs. Each item is
    /// registered in its list, so the collider rescale at the end also reaches it.
    /// </summary>
    void CreateItem(TYPE_ITEM _itemType, Vector3 _pos, Transform _parent = null)
    {
        GameObject item = null;
        if (_itemType == TYPE_ITEM.coin) {
            item = coin.Spawn();
        } else if (_itemType == TYPE_ITEM.coinBig) {
            item = bigCoin.Spawn();
        } else {
            item = ResourceUtil.CreateGameObject(PrefabUtil.GetFieldItem(_itemType));
        }
        item.transform.position = _pos;
        item.transform.rotation = Quaternion.identity;
        Transform tf = item.transform;
        if (_parent != null) {
            tf.parent = _parent;
        }
        CreateItemShadow(tf, _itemType);

        switch (_itemType) {
        case TYPE_ITEM.coin:
        case TYPE_ITEM.coinBig:
            ItemCoin coin = item.GetComponent<ItemCoin>();
            coin.InitShadows();
            coinList.Add(coin);
            break;
        case TYPE_ITEM.score:
        case TYPE_ITEM.scoreBig:
            ItemScore score = item.GetComponent<ItemScore>();
            score.InitShadows();
            scoreList.Add(score);
            break;
        case TYPE_ITEM.battery:
        case TYPE_ITEM.batteryBig:
            ItemBattery battery = item.GetComponent<ItemBattery>();
            battery.InitShadows();
            batteryList.Add(battery);
            break;
        default:
            break;
        }
        // Every item's collider is rescaled to the car's current colliderScale, not only the new
        // item's.
        SetItemColliderScale(ctlGame.ctlCar.ctlParam.setting.colliderScale);
    }

    /// <summary>
    /// The ray starts 0.3 above the item's center and reaches 1.5 down on LAYER_FLOOR. Only hits
    /// tagged slope, road2 or road3, or under a parent named "_Colliders", get a shadow.
    /// </summary>
    void CreateItemShadow(Transform _item, TYPE_ITEM _itemType)
    {
        Vector3 pos = _item.GetCenterPosition();
        pos.y += 0.3f;
        bool isHit = false;
        float rayPointY = 0;
        float raycastDistance = 0;
        Quaternion quaternion = Quaternion.identity;

        RaycastHit hit;
        if (Physics.Raycast(pos, Vector3.down, out hit, 1.5f, Constants.LAYER_FLOOR) && hit.collider != null) {
            if (hit.transform.tag == "slope" || hit.transform.tag == "road2" || hit.transform.tag == "road3" || hit.transform.parent.name == "_Colliders") {
                quaternion = Quaternion.FromToRotation(Vector3.up, hit.normal);
                isHit = true;
                rayPointY = hit.point.y;
                raycastDistance = hit.distance;
            }
        }

        if (isHit) {
            int type = 0;
            // The shadow size follows the hit distance. For example, an item center 0.5 above the
            // floor casts from 0.8 above, and 0.8 is over 0.795 but not over 0.995, so it gets
            // shadow503.
            if (raycastDistance <= 0.495f)
                type = (int)TYPE_ITEM_SHADOW.shadow501;
            else if (raycastDistance <= 0.795f)
                type = (int)TYPE_ITEM_SHADOW.shadow502;
            else if (raycastDistance <= 0.995f)
                type = (int)TYPE_ITEM_SHADOW.shadow503;
            else if (raycastDistance <= 1.795f)
                type = (int)TYPE_ITEM_SHADOW.shadow504;

            GameObject sdw = null;
            if (type > 0) {
                // Item types not listed here get the big shadow.
                switch (_itemType) {
                case TYPE_ITEM.score:
                case TYPE_ITEM.battery:
                case TYPE_ITEM.coin:
                    sdw = itemShadows[type].Spawn(_item);
                    break;
                case TYPE_ITEM.scoreBig:
                case TYPE_ITEM.batteryBig:
                case TYPE_ITEM.coinBig:
                    sdw = bigItemShadows[type].Spawn(_item);
                    break;
                default:
                    sdw = bigItemShadows[type].Spawn(_item);
                    break;
                }
                // The shadow sits at the hit height below the item's center. It is tilted to the
                // surface normal only when the hit surface is not flat.
                sdw.transform.position = new Vector3(pos.x, rayPointY, pos.z);
                sdw.transform.rotation = Quaternion.identity;
            }
            if (sdw != null) {
                if (quaternion != Quaternion.identity) {
                    sdw.transform.rotation = quaternion;
                }
                // The scale is reset to 1 after spawning under the item.
                sdw.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
    #endregion
}
