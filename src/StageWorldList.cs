/*
 * Builds one data entry per chapter up to the lobby's chapter limit, plus a trailing not-ready
 * entry, and passes them to the base scroll view, which starts on the player's current chapter.
 * The base view reports each newly centered item through onFocusItem. OnFocusItem then moves the
 * highlight, shows or hides the prev/next buttons, updates the focus navigation and, the first
 * time only, sets up drag sounds. Item clicks arrive as global UI events carrying a data ID.
 * Clicking the already focused open chapter enters it after a select animation; any other click
 * only centers that item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageWorldList : ScrollViewBase
{
    [SerializeField] private AudioSource itemSelectSfx;
    [SerializeField] private AudioSource unlockSfx;
    [SerializeField] private ChapterDragSoundPlayer dragSoundPlayer;
    [SerializeField] private UIButton btnPrev;
    [SerializeField] private UIButton btnNext;
    [SerializeField] private GameObject dragPanel;
    [SerializeField] private FocusStageNavigation focusNavi;

    private PanelStageWorld panelStageWorld;

    /// <summary>
    /// -1 means nothing is focused yet, so the first OnFocusItem call is never skipped as a repeat.
    /// </summary>
    private int curFocusDataID = -1;
    private int curFocusChapterID = -1;
    /// <summary>
    /// Set once by InitDragSoundPlyer, so the drag sound player is built only from the first
    /// focused item.
    /// </summary>
    private bool initDragSoundPlayer = false;
    /// <summary>
    /// Holds the pending re-enable of dragPanel so that a newer PreventRecenter call can stop it
    /// and restart the delay.
    /// </summary>
    private Coroutine dragPanelActiveCoroutine;

	public void Init(PanelStageWorld _panelStageWorld)
	{
        panelStageWorld = _panelStageWorld;

        var dataList = GetItemDataList();

        focusNavi.Init(dataList.Count);

        int focusDataIndex = GetDataIndexAboutCurChapter(dataList);
        // Assigned before the base Init runs, so a focus event raised during that setup already
        // reaches OnFocusItem.
        onFocusItem = OnFocusItem;

		Init("Scene/PanelItems/ItemStageWorld", dataList, focusDataIndex, true);
	}

    private int GetDataIndexAboutCurChapter(List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        // Matches chapter IDs, not positions, so G.chapterId 3 finds index 2; returns -1 when
        // nothing matches.
        return _itemDataList.FindIndex(e => (e as ItemStageWorld.Data).chapterID == G.chapterId);
    }
    
    private int GetDataIndex(int _dataID)
    {
        return itemDataList.FindIndex(e => e.dataID == _dataID);
    }

    private ItemStageWorld GetItemAboutCurChapter()
    {
        int index = itemList.FindIndex(e => 
        {
            return (e as ItemStageWorld).IsSame(G.chapterId); 
        });
        return itemList[index] as ItemStageWorld;
    }

    private ItemStageWorld GetItem(int _dataID)
    {
        return itemList.Find(e => e.GetDataID() == _dataID) as ItemStageWorld;
    }

    public void PlayUnlockAct(System.Action _onEnd)
    {
        // The sound starts 1.1 seconds after the call, alongside the item's own unlock animation;
        // only that animation decides when _onEnd fires.
        StartCoroutine(DoAfterDelay(1.1f, () =>
        {
            unlockSfx.Play();
        }));

        GetItemAboutCurChapter().PlayUnlockAct(_onEnd);
    }

    private List<ScrollViewItemBase.DataBase> GetItemDataList()
    {
        var t = new List<ScrollViewItemBase.DataBase>();

        for (int i = 0; i < G.LOBBY_ADV.chapterLimit; ++i)
        {
            // Data IDs are 0-based positions while chapter IDs are 1-based, so entry 0 is chapter
            // 1.
            var d = new ItemStageWorld.Data(i);
            d.chapterID = i + 1;
            d.chapterName = TableStage.instance.GetChapterInfo(d.chapterID).chapterName;
            d.starNum = G.LOBBY_ADV.GetChapterStar(d.chapterID);
            // With openedChapterId 3, chapters 1 to 3 are open and chapter 4 onward is locked.
            d.open = d.chapterID <= G.LOBBY_ADV.openedChapterId;
            t.Add(d);
        }

        // NotReady.
        var d2 = new ItemStageWorld.Data(G.LOBBY_ADV.chapterLimit);
        d2.notReady = true;
        t.Add(d2);

        return t;
    }

    private void Awake()
    {
        // Registered here and removed in OnDestroy; items raise these events with their data ID in
        // _e.id.
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_STAGE_WORLD_ITEM, OnClickStageWorldItem);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_STAGE_WORLD_ITEM_LOCK, OnClickStageWorldItemLock);

        EventDelegate.Set(btnPrev.onClick, OnClick_Prev);
        EventDelegate.Set(btnNext.onClick, OnClick_Next);
    }

    private void OnDestroy()
    {
        // Skips removal when the dispatcher no longer exists, avoiding a null dereference during
        // teardown.
        if( G.ED != null )
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_STAGE_WORLD_ITEM, OnClickStageWorldItem);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_STAGE_WORLD_ITEM_LOCK, OnClickStageWorldItemLock);
        }
    }

    private void InitDragSoundPlyer(Transform _focusItem)
    {
        initDragSoundPlayer = true;

        // GetItemPositionList
        var tList = new List<Transform>();

        for( int i = 0; i < itemList.Count; ++i )
        {
            tList.Add(itemList[i].transform);
        }

        dragSoundPlayer.Init(tList, _focusItem);
        dragSoundPlayer.Play();
    }

    /// <summary>
    /// Both buttons start hidden, and each reappears only if a neighbour exists. With 5 entries,
    /// index 0 shows only Next and index 4 shows only Prev, which keeps OnClick_Prev and
    /// OnClick_Next inside the list.
    /// </summary>
    private void SetMoveBtnState(int _focusDataID)
    {
        btnPrev.gameObject.SetActive(false);
        btnNext.gameObject.SetActive(false);

        var dataIndex = GetDataIndex(_focusDataID);

        if( 0 < dataIndex )
        {
            btnPrev.gameObject.SetActive(true);
        }

        if( dataIndex < itemDataList.Count - 1 )
        {
            btnNext.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides dragPanel for _duration seconds. A new call stops the earlier timer, so clicks at 0 s
    /// and 0.2 s with 0.3 s each re-enable it at 0.5 s.
    /// </summary>
    private void PreventRecenter(float _duration)
    {
        dragPanel.SetActive(false);

        if( dragPanelActiveCoroutine != null )
        {
            StopCoroutine(dragPanelActiveCoroutine);
        }

        dragPanelActiveCoroutine = 
            StartCoroutine(DoAfterDelay(_duration, () =>
            {
                dragPanel.SetActive(true);
            }));
    }

    private void OnFocusItem(ScrollViewItemBase _item)
    {
        // Repeated focus on the same data ID is ignored, so the highlight and buttons are not
        // reset.
        if( curFocusDataID == _item.GetDataID() )
        {
            return;
        }

        // Every item is cleared before the new one is set, so exactly one item stays highlighted.
        for( int i = 0; i < itemList.Count; ++i )
        {
            (itemList[i] as ItemStageWorld).SetFocus(false);
        }

        var item = _item as ItemStageWorld;
        curFocusDataID = item.GetDataID();
        curFocusChapterID = item.GetChapterID();

        item.SetFocus(true);

        SetMoveBtnState(curFocusDataID);
        focusNavi.SetFocus(GetDataIndex(curFocusDataID));

        // 초기화된 시점에 포커스된 아이템을 이용해 드래그효과음을 초기화함.
        if( false == initDragSoundPlayer )
        {
            InitDragSoundPlyer(_item.transform);
        }
    }

    private void OnClickStageWorldItem(EUIEvent _e)
    {
        int dataID = _e.id;
        
        // Only the focused item opens its chapter. The block popup stays up through the select
        // animation and closes after GoToChapter.
        if( curFocusDataID == dataID )
        {
            PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
            itemSelectSfx.Play();
            GetItem(dataID).PlayAct_Select(() =>
            {
                panelStageWorld.GoToChapter(curFocusChapterID);
                PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            });
        }
        else
        {
            CenterOn(dataID);
        }
    }

    private void OnClickStageWorldItemLock(EUIEvent _e)
    {
        int dataID = _e.id;
        
        // Locked chapters can be centered but never entered.
        if( curFocusDataID == dataID )
        {
            return;
        }

        CenterOn(dataID);
    }

    private void OnClick_Prev()
    {
        PreventRecenter(0.3f);

        var curDataIndex = GetDataIndex(curFocusDataID);
        var prevDataIndex = curDataIndex - 1;
        var prevDataID = itemDataList[prevDataIndex].dataID;
        
        // Button state is set for the target at once, before CenterOn moves the focus and
        // OnFocusItem sets it again.
        SetMoveBtnState(prevDataID);
        CenterOn(prevDataID);
    }

    private void OnClick_Next()
    {
        PreventRecenter(0.3f);

        var curDataIndex = GetDataIndex(curFocusDataID);
        var prevDataIndex = curDataIndex + 1;
        var prevDataID = itemDataList[prevDataIndex].dataID;
        
        SetMoveBtnState(prevDataID);
        CenterOn(prevDataID);
    }

    private IEnumerator DoAfterDelay(float _delay, System.Action _do)
    {
        yield return new WaitForSeconds(_delay);
        _do();
    }
}
