/*
 * Places the player's car model on the crazy map's path of stage blocks and hops it along that
 * path one block at a time. Create loads the car bundle asynchronously and builds the model only
 * when the loaded bundle still matches the most recently requested name; the same rebuild runs
 * when a UI character-change event arrives. curPathIndex holds the block the model was placed on,
 * and GetPaths walks from it toward a target index in either direction. Jump consumes that list
 * one hop at a time, then dispatches a move-end event and calls the stored onEnd. Init must run
 * before Create so the fall component exists when the model is built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterOnCrazyMap : MonoBehaviour
{
    private GameObject character;
    /// <summary>
    /// Index into pathList of the block the model was placed on; -1 means no position was set or
    /// the stage was not found on the path.
    /// </summary>
    private int curPathIndex = -1;
    private JumpActor jumpActor;
    private CharacterFall fall;
    private Camera cam;
    private List<ItemStageMapBlock> pathList;
    private string currentCarBundleName;

    /// <summary>
    /// Replaced by each MoveTo call; it starts as a no-op so Jump can call it without a null check.
    /// </summary>
    private System.Action onEnd = () => {};

    public void Init()
    {
        AddListeners();
        
        fall = gameObject.AddComponent<CharacterFall>();
    }

    public void Create(Transform _crazyMap, int _stageIdForPos, Camera _cam)
    {
        // With a stage limit of zero nothing is built, so character stays null.
        if (G.LOBBY_CRA.stageLimit == 0) {
            return;
        }
        
        cam = _cam;
        pathList = LobbyCrazyMgr.GetPathList();
        CreateCharacter(_crazyMap, _stageIdForPos);
    }
    
    public void SetPosToPrevStage()
    {
        // Places the model on the block for the stage before the current one; for example, current
        // stage 7 puts it on the block whose stageNum is 6.
        SetCurPos(G.LOBBY_CRA.stage.id - 1);
    }

    public void MoveToCurStage(System.Action _onEnd)
    {
        onEnd = _onEnd;
        List<Transform> pathList = GetPathsToStage(G.LOBBY_CRA.stage.id);
        StartCoroutine(Jump(pathList));
    }

    public void MoveToRewardStage(System.Action _onEnd)
    {
        onEnd = _onEnd;
        // The last path block is the reward target; GetPaths collects every block from the one
        // after curPathIndex up to and including it.
        List<Transform> pathList = GetPaths(this.pathList.Count-1);
        StartCoroutine(Jump(pathList));
    }
    
    public void Show()
    {
        character.SetActive(true);
    }
    
    public void Hide()
    {
        character.SetActive(false);
    }
    
    public void MoveOutOfScreen()
    {
        // Parks the model far above the map while leaving it active.
        character.transform.position = new Vector3(0, 10000, 0);
    }

    public Vector3 GetCharacterPos()
    {
        return character.transform.position;
    }

    public GameObject GetCharacter()
    {
        return character;
    }

    public void Fall(Vector3 _from, Vector3 _to, float _duration, System.Action _onEnd)
    {
        fall.Fall(_from, _to, _duration, _onEnd);
    }
    
    private void SetCurPos(int _stageID) {
        // The position changes only when the stage is on the path; otherwise curPathIndex becomes
        // -1 and the model stays where it was.
        curPathIndex = GetPathIndex(_stageID);
        if (curPathIndex == -1) {
            return;
        }
        character.transform.position = pathList[curPathIndex].transform.position;
        
        // Faces the model toward the following block; on the last block its current facing is
        // kept.
        int nextPathIndex = curPathIndex + 1;
        if (nextPathIndex < pathList.Count) {
            SetDirection(pathList[nextPathIndex].transform.position);
        }
    }
    
    private IEnumerator Jump(List<Transform> _pathList)
    {
        // Set by the JumpActor callback and polled every frame, so each hop finishes before the
        // next starts.
        bool _arriveOnPath = false;
        for (int i = 0 ; i < _pathList.Count ; i++) {
            SetDirection(_pathList[i].position);
            jumpActor.Jump(_pathList[i], 1f, 0.5f, () => {
                _arriveOnPath = true;
            });
            while (true) {
                if (_arriveOnPath) {
                    // Reset before the next hop so this hop's flag doesn't skip the wait for the
                    // next one.
                    _arriveOnPath = false;
                    break;
                }
                yield return null;
            }
        }
        
        G.DispatchEvent<EUIEvent>(EventCreator.MoveEndCharacterOnCrazyMap());
        onEnd();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    private void CreateCharacter(Transform _parent, int _stageIdForPos)
    {
        // Kept in a field so the callback can compare against the latest request; if another car
        // was requested meanwhile, the older bundle's callback returns early.
        currentCarBundleName = AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid);
        AssetBundleManager.instance.LoadBundle(currentCarBundleName, (AssetBundle _bundle) =>
        {
            if (_bundle == null || _bundle.name != currentCarBundleName) // 캐릭터가 생성되기 전에 LoadBundle의 callback이 호출된다면 _bundle.name이 null이 된다.
            {
                return;
            }

            // Removes any previous model before building a fresh one from the bundle.
            Destroy(character);
            character = ResourceUtil.CreateGameObject(null, PrefabUtil.GetCarModel(G.ME.car.mid, TYPE_CP_MODEL.panel), AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid));
            character.transform.parent = _parent;
            character.transform.localRotation = Quaternion.identity;
            character.transform.localScale = LobbyScene.CHARACTER_SCALE;
            character.SetLayer(5);

            // The fall component and SetCurPos both need the new model, so they run only after it
            // exists.
            fall.SetCharacter(character);
            SetCurPos(_stageIdForPos);

            // Each rebuilt model gets its own JumpActor, and jumpActor then points at the newest
            // one.
            jumpActor = character.AddComponent<JumpActor>();

            ObjectButton btn = character.AddComponent<ObjectButton>();
            btn.Init((UIButton)null, cam, OnClick_Character);
            
            // Announces the new model as the Crazy scene's cubie so the lobby scene switcher can
            // track it.
            SendCharacterCreationEvent();
        });
    }

    private void SendCharacterCreationEvent()
    {
        G.DispatchEvent<EUIEvent>(EventCreator.CreateLobbyCubie(LobbySceneType.Crazy, character));
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCharacterOnUI);
    }
    
    private void RemoveListeners()
    {
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_MY_CUBIE_ON_UI, OnChangeMyCharacterOnUI);
        }
    }

    private int GetPathIndex(int _stageID)
    {
        // Returns -1 when no block has that stageNum.
        return pathList.FindIndex(e => e.stageNum == _stageID);
    }
    
    private List<Transform> GetPathsToStage(int _stageID)
    {
        int indexStage = GetPathIndex(_stageID);
        return GetPaths(indexStage);
    }
    
    private List<Transform> GetPaths(int _targetPathIndex)
    {
        // dir is +1 when the target lies after curPathIndex and -1 when before. Example: current 2
        // and target 5 give 3/3 = 1, collecting 3, 4, 5; current 5 and target 2 give -3/3 = -1,
        // collecting 4, 3, 2.
        int dir = (_targetPathIndex - curPathIndex) / Mathf.Abs(_targetPathIndex - curPathIndex);
        int startPathIndex = curPathIndex+(1*dir);
        
        List<Transform> pathList = new List<Transform>();
        // The loop stops one step past the target in the direction of travel, so the target block
        // is included and the starting block is not.
        for (int i = startPathIndex ; i != _targetPathIndex+(1*dir); i += 1*dir) {
            pathList.Add(this.pathList[i].transform);
        }
        return pathList;
    }

    private void SetDirection(Vector3 _targetPos)
    {
        // 어떤 스테이지 위로 뛰어 가는지 캐릭터의 방향으로 유추하는 본편의 버그를 막기 위해 반대로 세팅했다.
        Vector3 dir = _targetPos - character.transform.position;
        // If the model already sits on the target there is no direction to face.
        if (Vector3.zero == dir) {
            return;
        }
        
        // Flattening y keeps the model upright when the target block is higher or lower.
        dir.y = 0f;
        Vector3 lookToPos = character.transform.position + dir;
        character.transform.LookAt(lookToPos);
        // LookAt faces the target, and the half turn then leaves the model facing directly away
        // from it.
        character.transform.Rotate(Vector3.up, 180f);
    }

    private void OnChangeMyCharacterOnUI(EUIEvent _e)
    {
        // Before the first model exists there is no parent to rebuild under, so the change is
        // ignored.
        if (null == character) {
            return;
        }
        
        // Rebuilds at the current stage's block, not wherever the model last stood.
        CreateCharacter(character.transform.parent, G.LOBBY_CRA.stage.id);
    }
    
    private void OnClick_Character()
    {
        G.DispatchEvent<EUIEvent>(EventCreator.ClickCharacterOnCrazyMap());
    }
}
