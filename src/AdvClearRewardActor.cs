/*
 * Places reward boxes on stage map blocks after an adventure clear, dims the box on the stage
 * where the character stands, plays the box's get animation, and drops the next chapter's box in
 * from above. SetRewardBoxes must run before Play, because it creates the dictionaries that Play
 * and SetAlpha read. Both animations cover the screen with a block popup until they finish, and
 * the stage map's move-end event keeps the dimming in step as the character moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스테이지 클리어시 어드밴스 보상 연출을 담당합니다.
/// </summary>
public class AdvClearRewardActor : MonoBehaviour
{
    readonly string REWARD_BOX_PATH = "LobbyKit/Items/PI_StageReward";
    readonly string ACT_ANI_NAME = "Ani_StageRewardGet";
    readonly int ANI_DELAY = 1;

    GameObject rewardBoxPrefab;
    Dictionary<int, GameObject> rewardBoxs;
    Dictionary<int, List<Material>> rewardBoxMaterials;
    List<GameObject> rewardBoxList;

    /// <summary>
    /// The first upcoming reward box after a just-cleared one, kept inactive until
    /// FallNextRewardBox drops it in.
    /// </summary>
    CharacterFall nextRewardBox;
    /// <summary>
    /// -1 means no box has had its alpha changed yet.
    /// </summary>
    int curAlphaRewardBoxStageID = -1;
    System.Action onEnd = () => { };

    public void SetRewardBoxes(List<ItemStageMapBlock> stageBlockList)
    {
        Clear();

        bool isFindOpenedRewardBlock = false;

        // Blocks are walked in list order, stopping at the first upcoming reward stage, so at most
        // two boxes are made: one for the final cleared stage while its reward is pending, and one
        // for the next reward stage.
        for (int i = 0; i < stageBlockList.Count; i++)
        {
            int _stageID = stageBlockList[i].StageID;

            if (IsCurrentRewardActStage(_stageID))
            {
                isFindOpenedRewardBlock = true;
                CreateRewardObject(_stageID, stageBlockList[i]);
            }
            else if (IsRewardStage(_stageID))
            {
                // The upcoming box is hidden for a later fall only when a just-cleared box came
                // before it; otherwise it is shown at once.
                if (isFindOpenedRewardBlock)
                {
                    GameObject _obj = CreateRewardObject(_stageID, stageBlockList[i]);
                    //폭포에서 떨어지는 모델...은 보이지 않도록 연출
                    nextRewardBox = _obj.AddComponent<CharacterFall>();
                    nextRewardBox.SetCharacter(_obj);
                    nextRewardBox.gameObject.SetActive(false);
                }
                else
                {
                    CreateRewardObject(_stageID, stageBlockList[i]);
                }

                break;
            }
        }

        UpdateRewardBoxAlpha(G.stageId);
    }

    public void Play(int _stageID, System.Action _onEnd)
    {
        // With no box for this stage the callback runs at once, so the caller's sequence
        // continues.
        if (!rewardBoxs.ContainsKey(_stageID))
        {
            _onEnd();
            return;
        }

        onEnd = _onEnd;
        // The box goes fully opaque first in case it was dimmed as the current stage.
        SetAlpha(_stageID, 1f);
        StartCoroutine(PlayAni(rewardBoxs[_stageID]));
    }

    /// <summary>
    /// 새로운 챕터가 열리는 연출에 사용됩니다.
    /// </summary>
    public void FallNextRewardBox(float _delay, System.Action _onEnd)
    {
        if (null == nextRewardBox)
        {
            _onEnd();
            return;
        }


        // Input stays blocked from the start of the delay until the fall callback closes the
        // block.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        StartCoroutine(DoAfterDelay(_delay, () =>
        {
            nextRewardBox.gameObject.SetActive(true);

            // The box starts 2 units above its resting place and falls back onto it, with 1 passed
            // as the duration.
            Vector3 _from = new Vector3(nextRewardBox.transform.position.x, nextRewardBox.transform.position.y + 2f, nextRewardBox.transform.position.z);
            Vector3 _to = nextRewardBox.transform.position;

            nextRewardBox.Fall(_from, _to, 1f, () =>
            {
                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
                _onEnd();
            });
        }));
    }

    void Awake()
    {
        // The prefab is loaded once and instanced for every box.
        rewardBoxPrefab = ResourceUtil.Load<GameObject>(REWARD_BOX_PATH);
        G.ED.AddEventListener<EUIEvent>(
            CubieEventType.MOVE_END_CHARACTER_ON_STAGE_MAP,
            OnMoveEndCubieOnStageMap);
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(
                CubieEventType.MOVE_END_CHARACTER_ON_STAGE_MAP,
                OnMoveEndCubieOnStageMap);
        }
    }

    GameObject CreateRewardObject(int _stageID, ItemStageMapBlock _stageBlock)
    {
        GameObject _rewardBox = ResourceUtil.Instantiate(rewardBoxPrefab);
        _rewardBox.transform.parent = _stageBlock.transform;
        _rewardBox.transform.localPosition = Vector3.zero;
        _rewardBox.transform.localRotation = Quaternion.identity;
        _rewardBox.transform.localScale = Vector3.one;

        rewardBoxs.Add(_stageID, _rewardBox);
        rewardBoxList.Add(_rewardBox);

        List<Material> _materials = new List<Material>();
        // Reading Renderer.material gives each renderer its own material copy, so alpha changes
        // affect only this box; these copies are what Clear destroys.
        Renderer[] _renderers = _rewardBox.transform.FindChild("PIM_Model").GetComponentsInChildren<Renderer>();

        foreach (Renderer _r in _renderers)
        {
            if (null == _r || null == _r.material)
            {
                continue;
            }
            _materials.Add(_r.material);
        }

        rewardBoxMaterials.Add(_stageID, _materials);
        return _rewardBox;
    }

    void Clear()
    {
        if (null != rewardBoxList)
        {
            for (int i = 0; i < rewardBoxList.Count; i++)
            {
                if (null != rewardBoxList[i])
                {
                    Destroy(rewardBoxList[i]);
                }
            }
        }
        nextRewardBox = null;
        rewardBoxs = new Dictionary<int, GameObject>();
        rewardBoxList = new List<GameObject>();

        //예전에 AddMaterial로 생성한 머테리얼은 수동으로 Destory해줘야 합니다.
        if (null != rewardBoxMaterials)
        {
            foreach (KeyValuePair<int, List<Material>> _pair in rewardBoxMaterials)
            {
                for (int i = 0; i < _pair.Value.Count; i++)
                {
                    Destroy(_pair.Value[i]);
                }
            }
        }
        rewardBoxMaterials = new Dictionary<int, List<Material>>();
    }

    bool IsRewardStage(int _stageID)
    {
        // Only stages beyond the final cleared one count, and only when their clearRt is non-zero.
        if (_stageID <= G.ME.finalClearedStageId)
        {
            return false;
        }

        DAdventureStage _advStage = new DAdventureStage(_stageID);
        return 0 != _advStage.clearRt;
    }

    bool IsCurrentRewardActStage(int _stageID)
    {
        // True only for the final cleared stage while a clear reward is pending in
        // G.advClearReward.
        return _stageID == G.ME.finalClearedStageId && null != G.advClearReward;
    }

    IEnumerator PlayAni(GameObject _target)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        // ANI_DELAY is an int, so the wait is a whole second.
        yield return new WaitForSeconds(ANI_DELAY);
        Animation _anim = _target.GetComponentInChildren<Animation>();

        _anim.Play(ACT_ANI_NAME);

        // Polls each frame until the get clip stops; onEnd runs before the block popup closes.
        while (true)
        {
            if (!_anim.IsPlaying(ACT_ANI_NAME))
            {
                break;
            }

            yield return null;
        }
        onEnd();

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    void SetAlpha(int _stageID, float _alpha)
    {
        if (!rewardBoxMaterials.ContainsKey(_stageID))
        {
            return;
        }

        List<Material> _materials = rewardBoxMaterials[_stageID];

        for (int i = 0; i < _materials.Count; i++)
        {
            Color _c = _materials[i].color;
            _c.a = _alpha;
            _materials[i].color = _c;
        }

        // Remembered so the next UpdateRewardBoxAlpha can restore this box.
        curAlphaRewardBoxStageID = _stageID;
    }

    //큐빅 코덱스에 맵을 움직였을 때 클리어 아이템 상자를 가리기 위해 추가된 코드.
    void UpdateRewardBoxAlpha(int _stageID)
    {
        // The previously changed box goes back to full alpha first, so at most one box is at 0.3.
        if (curAlphaRewardBoxStageID != -1)
        {
            SetAlpha(curAlphaRewardBoxStageID, 1f);
        }

        if (!rewardBoxs.ContainsKey(_stageID))
        {
            return;
        }
        SetAlpha(_stageID, 0.3f);
    }

    void OnMoveEndCubieOnStageMap(EUIEvent _e)
    {
        UpdateRewardBoxAlpha(_e.stageID);
    }

    IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
