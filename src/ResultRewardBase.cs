/*
 * Pops reward items in one by one, then plays each item's own act in order. The skip path snaps
 * the pop-in to its end and skips the items that remain. Init parents every item to the grid and
 * fills the first rewardNum items. PlayAct runs ShowItems and then chains PlayNextAct, while
 * SkipAct chains SkipNextAct from the item that is acting now. curActIndex and onEnd are shared by
 * all these paths, and the extra-reward path reuses the same items by adding amounts and replaying
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public abstract class ResultRewardBase: MonoBehaviour
{
    /// <summary>
    /// Every public act call replaces this, so only the latest caller is told when the chain ends.
    /// </summary>
    private Action onEnd = () => { };
    [SerializeField]
    private List<TweenScale> itemTweenScaleList;
    [SerializeField]
    private List<ResultRewardItem> itemList; 
    [SerializeField]
    private UIGrid grid;
    
    private int rewardNum;
    private int curActIndex;
    private Coroutine coroutineShow;
    
    public void Init(List<DReward> _rewardList)
    {
        // itemList must hold at least this many items, and only the first rewardNum of them are
        // filled and acted.
        rewardNum = _rewardList.Count;
        curActIndex = 0;
        
        for (int i = 0; i < itemList.Count; i++)
        {
            grid.AddChild(itemList[i].transform);
            // 누적UI액션에서 z좌표가 바뀌는데 이때 UI가 가려지는 문제가 발생
            // z좌표 초기화로 해결
            itemList[i].transform.localPosition = new Vector3(itemList[i].transform.localPosition.x, itemList[i].transform.localPosition.y, 0f);
        }

        for (int i = 0; i < rewardNum; i++)
        {
            itemList[i].Init(_rewardList[i]);
        }
    }

    public void PlayAct(Action _onEnd)
    {
        onEnd = _onEnd;

        coroutineShow = StartCoroutine(ShowItems(() =>
        {
            curActIndex = 0;
            itemList[curActIndex].PlayAct(() =>
            {
                PlayNextAct();
            });
        }));
    }
    
    public void SkipAct(Action _onEnd)
    {
        onEnd = _onEnd;
        if (coroutineShow != null)
        {
            StopCoroutine(coroutineShow);
        }
        for (int i = 0; i < itemTweenScaleList.Count; i++)
        {
            itemTweenScaleList[i].enabled = false;
            itemTweenScaleList[i].transform.localScale = itemTweenScaleList[i].to;
        }
        
        // Skipping starts at the item that is acting now, so items that have already finished are
        // left as they are.
        itemList[curActIndex].SkipAct(() =>
        {
            SkipNextAct();
        });
    }

    public void PlayExtraRewardAct(List<DReward> _rewardList, Action _onEnd)
    {
        onEnd = _onEnd;
        curActIndex = 0;
        rewardNum = _rewardList.Count;
        
        for (int i = 0; i < _rewardList.Count; i++)
        {
            // Amounts are added onto the items Init already filled, so _rewardList must match the
            // Init list index by index.
            itemList[i].AddAmount(_rewardList[i].amount);
        }
        
        itemList[curActIndex].PlayAct(() =>
        {
            PlayNextAct();
        });
    }

    public void SkipExtraRewardAct(Action _onEnd)
    {
        onEnd = _onEnd;
        
        itemList[curActIndex].SkipAct(() =>
        {
            SkipNextAct();
        });
    }
    
    /// <summary>
    /// Tweens start disabled at their from scale, so the items stay collapsed until ShowItems plays
    /// them.
    /// </summary>
    private void Awake()
    {
        InitTween();
    }

    private IEnumerator ShowItems(Action _onEnd)
    {
        for (int i = 0; i < itemTweenScaleList.Count; i++)
        {
            itemTweenScaleList[i].ResetToBeginning();
            itemTweenScaleList[i].PlayForward();
            // The next item starts only after this tween's duration has passed, which gives the
            // one-by-one pop-in.
            yield return new WaitForSeconds(itemTweenScaleList[i].duration);
        }
        
        _onEnd();
    }
    
    private void InitTween()
    {
        for (int i = 0; i < itemTweenScaleList.Count; i++)
        {
            itemTweenScaleList[i].enabled = false;
            itemTweenScaleList[i].transform.localScale = itemTweenScaleList[i].from;
        }
    }

    private void PlayNextAct()
    {
        curActIndex++;
        
        // With rewardNum 3, the acts run on items 0, 1 and 2. After item 2 ends the index is 3, so
        // it resets to 0 and onEnd runs.
        if (rewardNum <= curActIndex)
        {
            curActIndex = 0;
            onEnd();
            return;
        }
        // Each later item is activated just before its act, but item 0 is not activated here.
        NGUITools.SetActive(itemList[curActIndex].gameObject, true);
        itemList[curActIndex].PlayAct(() =>
        {
            PlayNextAct();
        });
    }
    
    private void SkipNextAct()
    {
        curActIndex++;
        
        if (rewardNum <= curActIndex)
        {
            curActIndex = 0;
            onEnd();
            return;
        }
        NGUITools.SetActive(itemList[curActIndex].gameObject, true);
        itemList[curActIndex].SkipAct(() =>
        {
            SkipNextAct();
        });
    }
}
