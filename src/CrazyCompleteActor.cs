/*
 * Runs the chapter-complete sequence on the crazy map. After a delay it blocks input and plays an
 * effect over each stage block in turn. It then hops the character to the last path block and
 * opens the reward popup, closing the block popup at that point. Closing the reward popup clears
 * the stored completion info and requests a new map. The map-created event then opens the world
 * popup for the chosen chapter, and that popup's callback destroys the reward popup and calls the
 * onEnd given to Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrazyCompleteActor : MonoBehaviour
{
    private CharacterOnCrazyMap character;
    private PanelCrazyRewardView rewardView;
    private GameObject completeEffect;
    /// <summary>
    /// Seconds between successive stage effects, so they appear one after another along the path.
    /// </summary>
    private readonly float EFFECT_DELAY = 0.3f;
    
    private System.Action onEnd = () => {};

    public void Play(CharacterOnCrazyMap _character, float _delay, System.Action _onEnd)
    {
        character = _character;
        onEnd = _onEnd;
        StartCoroutine(Play_Coroutine(_delay, _onEnd));
    }

    void Awake()
    {
        completeEffect = ResourceUtil.Load<GameObject>("LobbyKit/Effect/CFXM4_Sign_Result");
        // Four pooled instances; each effect is recycled after 0.8 s while a new one starts every
        // 0.3 s, so about three are alive at once.
        completeEffect.CreatePool(4);

        // Subscribed in Awake rather than in Play, so the map-created event is heard for as long
        // as this component exists.
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
    }
    
    void OnDestroy()
    {
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
        }
    }

    private IEnumerator Play_Coroutine(float _delay, System.Action _onEnd)
    {
        yield return new WaitForSeconds(_delay);
        
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        yield return StartCoroutine(PlayCompleteEffectAct());
    }

    private IEnumerator PlayCompleteEffectAct()
    {
        List<ItemStageMapBlock> pathList = LobbyCrazyMgr.GetPathList();
        List<Vector3> stagePosList = new List<Vector3>();
        // Only blocks with a positive stageNum get an effect.
        for (int i = 0 ; i < pathList.Count ; i++) {
            if (0 < pathList[i].stageNum) {
                // 가지 타일 이펙트 위치땜에 추가한 조건.
                stagePosList.Add(pathList[i].transform.position);
            }
        }

        for (int i = 0 ; i < stagePosList.Count ; i++) {
            PrefabUtil.CreateGfx(completeEffect, stagePosList[i]).RecycleAfter(0.8f);
            yield return new WaitForSeconds(EFFECT_DELAY);
        }
        
        OnEnd_PlayCompleteEffectAct();
    }
    
    private int FindCrazyChapterIdToCreate()
    {
        int chapterId = FindFrontChapterInNoClear();
        // 0 means no chapter is in the Play state, so the chapter in G.LOBBY_CRA.id is used
        // instead.
        if (chapterId == 0) {
            chapterId = G.LOBBY_CRA.id;
        }
        return chapterId;
    }

    private int FindFrontChapterInNoClear()
    {
        List<int> crazyChapterIdListInPlayState = new List<int>();
        for (int i = 0; i < G.LOBBY_CRA.crazyList.Count ; i++) {
            int chapterId = G.LOBBY_CRA.crazyList[i];
            if (G.LOBBY_CRA.GetState(chapterId) == CrazyChapterState.Play) {
                crazyChapterIdListInPlayState.Add(chapterId);
            }
        }
        
        if (crazyChapterIdListInPlayState.Count == 0) {
            return 0;
        }
        
        // Ascending sort returns the lowest id; for example, play-state ids 12, 9 and 15 give 9.
        crazyChapterIdListInPlayState.Sort();
        return crazyChapterIdListInPlayState[0];
    }

    private void OnEnd_PlayCompleteEffectAct()
    {
        character.MoveToRewardStage(() =>
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            rewardView = PopupControl.OpenPopup(TYPE_POPUP.crazyRewardView, gameObject) as PanelCrazyRewardView;
            rewardView.onClickClose = OnClickClose_RewardView;
        });
    }
    
    private void OnClickClose_RewardView()
    {
        DCrazyLobby.completeInfo = null;
        
        G.DispatchEvent<EUIEvent>(EventCreator.RequestCreatingCrazyMap(G.LOBBY_CRA.id));
    }

    private void OnCreateCrazyMap(EUIEvent _e)
    {
        // The character belongs to the old map, so the reference is dropped before the new map is
        // shown.
        character = null;
        int chapterId = FindCrazyChapterIdToCreate();
        
        PanelCrazyWorld world = PopupControl.OpenPopup(TYPE_POPUP.crazyWorld, gameObject) as PanelCrazyWorld;
        world.Init(chapterId, () => {
            // The reward popup stays open behind the world popup until this callback, then is
            // destroyed without its closing tween.
            rewardView.DestroyWithoutTween();
            rewardView = null;
            onEnd();
        });
    }
}
