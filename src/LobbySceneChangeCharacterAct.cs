/*
 * Keeps one cubie and an optional pet per lobby scene. When the scene changes, it hides all of
 * them, shows the new scene's pair and drops it onto its resting height with a bouncing tween.
 * Creation events register the objects and hide them unless they belong to the current scene.
 * Move-end events store the new resting height for later resets. StopFalling cancels the fall
 * tweens by name and restores the current scene's stored heights; it runs before each switch and
 * on destroy so an interrupted fall doesn't leave an object in mid-air.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbySceneChangeCharacterAct : MonoBehaviour
{
    /// <summary>
    /// Holds a scene's objects with the y each should rest at; ResetPosition restores those heights
    /// and leaves x and z unchanged.
    /// </summary>
    private class Data
    {
        public GameObject cubie;
        /// <summary>
        /// Resting y, taken at creation and refreshed after moves on the map.
        /// </summary>
        private float originCubieHeight;
        public GameObject pet;
        private float originPetHeight;
        
        public Data()
        {}
        
        public void SetCubie(Transform _cubie, float _originCubieHeight) {
            cubie = _cubie.gameObject;
            originCubieHeight = _originCubieHeight;
        }
        
        public void SetPet(Transform _pet, float _originPetHeight) {
            pet = _pet.gameObject;
            originPetHeight = _originPetHeight;
        }
        
        public void ResetPosition()
        {
            if (null != cubie) {
                cubie.transform.position = new Vector3(cubie.transform.position.x, originCubieHeight, cubie.transform.position.z);
            }
            
            if (null != pet) {
                pet.transform.position = new Vector3(pet.transform.position.x, originPetHeight, pet.transform.position.z);
            }
        }
        
        /// <summary>
        /// Called when a move ends, so the new y becomes the height ResetPosition returns to.
        /// </summary>
        public void UpdateCubiePosition()
        {
            if (null != cubie) {
                originCubieHeight = cubie.transform.position.y;
            }
        }
        
        public void UpdatePetPosition()
        {
            if (null != pet) {
                originPetHeight = pet.transform.position.y;
            }
        }
        
        public void Hide() {
            if (null != cubie) {
                cubie.SetActive( false );
            }

            if (null != pet) {
                pet.SetActive( false );
            }
        }

        public void Show() {
            if (null != cubie) {
                cubie.SetActive( true );
            }
            
            if (null != pet) {
                pet.SetActive( true );
            }
        }
    }

    private readonly float FALL_DURATION = 0.35f;
    private readonly float FALL_HEIGHT = 3f;

    private Dictionary<LobbySceneType, Data> dataList = new Dictionary<LobbySceneType, Data>();
    /// <summary>
    /// Stays None until the first switch; IsFirstEnter relies on that.
    /// </summary>
    private LobbySceneType prevLobbySceneType = LobbySceneType.None;
    private LobbySceneType curLobbySceneType = LobbySceneType.None;

    public void Init()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CREATE_LOBBY_CUBIE, OnCreateLobbyCubie);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CREATE_LOBBY_PET, OnCreateLobbyPet);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.MOVE_END_CHARACTER_ON_STAGE_MAP, OnMoveEndCharacterOnStageMap);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.MOVE_END_PET_ON_STAGE_MAP, OnMoveEndPetOnStageMap);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.MOVE_END_CHARACTER_ON_CRAZY_MAP, OnMoveEndCharacterOnCrazyMap);
    }

    void OnDestroy()
    {
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CREATE_LOBBY_CUBIE, OnCreateLobbyCubie);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CREATE_LOBBY_PET, OnCreateLobbyPet);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.MOVE_END_CHARACTER_ON_STAGE_MAP, OnMoveEndCharacterOnStageMap);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.MOVE_END_PET_ON_STAGE_MAP, OnMoveEndPetOnStageMap);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.MOVE_END_CHARACTER_ON_CRAZY_MAP, OnMoveEndCharacterOnCrazyMap);
        }

        StopFalling();
    }

    private bool IsFirstEnter() {
        return prevLobbySceneType == LobbySceneType.None;
    }

    private void OnCreateLobbyCubie (EUIEvent _e)
    {
        if (dataList.ContainsKey(_e.lobbySceneType)) {
            // A recreated cubie replaces the old reference, while any pet already stored for that
            // scene is kept.
            dataList[_e.lobbySceneType].SetCubie(_e.objTF, _e.objTF.position.y);
        } else {
            Data data = new Data();
            data.SetCubie(_e.objTF, _e.objTF.position.y);
            dataList.Add(_e.lobbySceneType, data);
        }
        
        // Objects created for a scene other than the one shown start hidden.
        if (curLobbySceneType != _e.lobbySceneType) {
            dataList[_e.lobbySceneType].Hide();
        }
    }
    
    private void OnCreateLobbyPet (EUIEvent _e)
    {
        if (dataList.ContainsKey(_e.lobbySceneType)) {
            dataList[_e.lobbySceneType].SetPet(_e.objTF, _e.objTF.position.y);
        } else {
            Data data = new Data();
            data.SetPet(_e.objTF, _e.objTF.position.y);
            dataList.Add(_e.lobbySceneType, data);
        }

        if (curLobbySceneType != _e.lobbySceneType) {
            dataList[_e.lobbySceneType].Hide();
        }
    }

    private void OnChangeLobbyScene (EUIEvent _e)
    {
        // Switching to a scene with no registered objects is ignored, so the current scene stays
        // shown.
        if (!dataList.ContainsKey(_e.lobbySceneType)) {
            return;
        }
        if (curLobbySceneType == _e.lobbySceneType) {
            return;
        }
        
        // Must run before curLobbySceneType changes, so the tweens are stopped on the old scene's
        // objects and those objects are reset.
        StopFalling();
        
        prevLobbySceneType = curLobbySceneType;
        curLobbySceneType = _e.lobbySceneType;
        
        foreach (var pair in dataList) {
            pair.Value.Hide();
        }
        dataList[curLobbySceneType].Show();
        
        FallCubie();
        FallPet();
    }

    private void OnMoveEndCharacterOnStageMap(EUIEvent _e)
    {
        // Only the shown scene's height is recorded. The key exists whenever it is the current
        // scene, because a switch requires a registered entry.
        if (curLobbySceneType == LobbySceneType.Stage) {
            dataList[LobbySceneType.Stage].UpdateCubiePosition();
        }
    }
    
    private void OnMoveEndPetOnStageMap(EUIEvent _e)
    {
        if (curLobbySceneType == LobbySceneType.Stage) {
            dataList[LobbySceneType.Stage].UpdatePetPosition();
        }
    }
    
    private void OnMoveEndCharacterOnCrazyMap(EUIEvent _e)
    {
        if (curLobbySceneType == LobbySceneType.Crazy) {
            dataList[LobbySceneType.Crazy].UpdateCubiePosition();
        }
    }

    private void StopFalling()
    {
        // Before the first switch no scene is shown, so there is nothing to reset.
        if (curLobbySceneType == LobbySceneType.None) {
            return;
        }
        
        iTween.StopByName("FallCubie");
        iTween.StopByName("FallPet");
        dataList[curLobbySceneType].ResetPosition();
    }

    private void FallCubie()
    {
        float plusHeight = FALL_HEIGHT;
        // On the first switch the tween starts and ends at the same height, so nothing visibly
        // drops. Otherwise a cubie resting at y 1.5 starts at 4.5 and bounces down to 1.5.
        if (true == IsFirstEnter()) {
            plusHeight = 0.0f;
        }
        
        GameObject cubie = dataList[curLobbySceneType].cubie;
        float from = cubie.transform.position.y + plusHeight;
        float to = cubie.transform.position.y;
        Fall("FallCubie", "UpdateCubieHeight", from, to);
    }

    private void FallPet()
    {
        GameObject pet = dataList[curLobbySceneType].pet;
        if (null == pet) {
            return;
        }
        
        float plusHeight = FALL_HEIGHT;
        if (true == IsFirstEnter()) {
            plusHeight = 0.0f;
        }
        
        float from = pet.transform.position.y + plusHeight;
        float to = pet.transform.position.y;
        Fall("FallPet", "UpdatePetHeight", from, to);
    }
    
    /// <summary>
    /// StopFalling uses the tween name to stop it, and iTween calls the update method by name on
    /// this object with each interpolated height.
    /// </summary>
    private void Fall(string _funcName, string _updateFuncName, float _from, float _to) {
        iTween.ValueTo(base.gameObject, iTween.Hash("name", _funcName,
                                                    "from", _from,
                                                    "to", _to,
                                                    "time", FALL_DURATION,
                                                    "easetype", iTween.EaseType.easeOutBounce,
                                                    "onupdate", _updateFuncName,
                                                    "onupdatetarget", base.gameObject));
    }
    
    private void UpdateCubieHeight(float _curValue)
    {
        // Writes only y, so any x or z movement during the fall is kept.
        GameObject cubie = dataList[curLobbySceneType].cubie;
        cubie.transform.position = new Vector3(cubie.transform.position.x, _curValue, cubie.transform.position.z);
    }

    private void UpdatePetHeight(float _curValue)
    {
        GameObject pet = dataList[curLobbySceneType].pet;
        pet.transform.position = new Vector3(pet.transform.position.x, _curValue, pet.transform.position.z);
    }
}
