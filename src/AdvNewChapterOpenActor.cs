/*
 * Plays the new-chapter opening as a chain of steps linked by events. Play hides the character,
 * makes a pumpkin, turns off the stage effects and opens the stage world popup hidden. Once the
 * popup reports it is ready, it is shown, plays the chapter unlock and closes, and the stone send
 * starts. When the pumpkin is hidden afterwards, the effects return, the character falls back in,
 * the block popup closes and onEnd runs. Play must come first, since the handlers use the reaction
 * object it stores.
 */
using UnityEngine;
/// <summary>
/// 어드밴스 클리어 이후 새로운 챕터가 열리는 상황의 연출을 담당합니다.
/// </summary>
public class AdvNewChapterOpenActor : MonoBehaviour
{
    ReactionObjOnStageMapMgr reactionObj;
    PanelStageWorld panelStageWorld;

    System.Action onEnd = () => { };

    public void Play(ReactionObjOnStageMapMgr _reactionObj, System.Action _onEnd)
    {
        // The block popup stays open across every step and closes only in the last handler.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        reactionObj = _reactionObj;
        onEnd = _onEnd;

        reactionObj.HideCharacter();
        reactionObj.CreatePumpkin();

        MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(false);
        MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(false);

        OpenStageWorld();
    }

    void Awake()
    {
        G.ED.AddEventListener<EUIEvent>(
            CubieEventType.COMPLETE_STAGE_WORLD_INIT,
            OnCompleteStageWorldInit);

        G.ED.AddEventListener<EUIEvent>(
            CubieEventType.HIDE_PUMPKIN_AFTER_SEND_CUBIE_STONE,
            OnHidePumpkinAfterSendCubieStone);
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(
                CubieEventType.COMPLETE_STAGE_WORLD_INIT,
                OnCompleteStageWorldInit);

            G.ED.RemoveEventListener<EUIEvent>(
                CubieEventType.HIDE_PUMPKIN_AFTER_SEND_CUBIE_STONE,
                OnHidePumpkinAfterSendCubieStone);
        }
    }

    void OpenStageWorld()
    {
        panelStageWorld = PopupControl.OpenPopup(TYPE_POPUP.stageWorld, this.gameObject) as PanelStageWorld;
        panelStageWorld.InitWithHide();
        panelStageWorld.HideCloseButton();
    }

    void OnCompleteStageWorldInit(EUIEvent _e)
    {
        // Runs after InitWithHide has finished; the panel is cleared once its unlock act ends.
        PopupControl.CloseLoadingPopup();

        panelStageWorld.Show();
        panelStageWorld.PlayFocusedChapterUnlockAct(() =>
        {
            panelStageWorld.Close();
            panelStageWorld = null;

            reactionObj.PlayCubieStoneSendAct();
        });
    }

    void OnHidePumpkinAfterSendCubieStone(EUIEvent _e)
    {
        MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(true);
        MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(true);

        reactionObj.ShowCharacter();
        reactionObj.FallCharacter(() =>
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            onEnd();
        });
    }
}
