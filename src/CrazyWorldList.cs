/*
 * Builds one scroll entry for each chapter in G.LOBBY_CRA.crazyList, adds a trailing not-ready
 * placeholder, and hands the list to the base scroll view. Focus changes reported by the base keep
 * the highlight, the prev/next buttons and focusNavi in sync. Item clicks arrive through the
 * global event dispatcher and are compared against the recorded focus. A click on the focused
 * entry enters its chapter, and a click on any other entry only centers the view on it. Prev/next
 * briefly disable the drag panel while they move the focus by one entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DataBase = ScrollViewItemBase.DataBase;

public class CrazyWorldList : ScrollViewBase
{
  [SerializeField]
  private AudioSource itemSelectSfx;
  [SerializeField]
  private ChapterDragSoundPlayer dragSoundPlayer;
  [SerializeField]
  private UIButton btnPrev;
  [SerializeField]
  private UIButton btnNext;
  [SerializeField]
  private GameObject dragPanel;
  [SerializeField]
  private FocusStageNavigation focusNavi;
  private PanelCrazyWorld panelCrazyWorld;
  /// <summary>
  /// Holds -1 until OnFocusItem first runs; the click handlers compare incoming ids against this to
  /// tell a second tap from a first one.
  /// </summary>
  private int curFocusDataID = -1;
  private int curFocusChapterID = -1;
  /// <summary>
  /// Set on the first focus change so the drag sound player is given the item transforms only once.
  /// </summary>
  private bool initDragSoundPlayer;
  /// <summary>
  /// Kept so a new prev/next press cancels the earlier timer instead of letting it re-enable
  /// dragPanel before the new delay ends.
  /// </summary>
  private Coroutine dragPanelActiveCoroutine;

  public void Init(PanelCrazyWorld _panelCrazyWorld, int _chapterID)
  {
    panelCrazyWorld = _panelCrazyWorld;
    List<DataBase> itemDataList = GetItemDataList();
    focusNavi.Init(itemDataList.Count);
    // If no entry matches _chapterID, FindIndex yields -1 and that value goes to the base Init
    // unchanged.
    var dataIndex = GetDataIndex(itemDataList, _chapterID);
    // Assigned before the base Init so any focus the base reports during setup already reaches
    // OnFocusItem.
    onFocusItem = new Action<ScrollViewItemBase>(OnFocusItem);
    Init("Scene/PanelItems/ItemCrazyWorld", itemDataList, dataIndex, true);
  }

  private void Awake()
  {
    G.ED.AddEventListener<EUIEvent>((Enum) CubieEventType.CLICK_CRAZY_WORLD_ITEM, new EventDispatcher.Listener<EUIEvent>(OnClickCrazyWorldItem));
    G.ED.AddEventListener<EUIEvent>((Enum) CubieEventType.CLICK_CRAZY_WORLD_ITEM_LOCK, new EventDispatcher.Listener<EUIEvent>(OnClickCrazyWorldItemLock));
    EventDelegate.Set(btnPrev.onClick, OnClick_Prev);
    EventDelegate.Set(btnNext.onClick, OnClick_Next);
  }

  private void OnDestroy()
  {
    if(G.ED == null)
      return;
    G.ED.RemoveEventListener<EUIEvent>((Enum) CubieEventType.CLICK_CRAZY_WORLD_ITEM, new EventDispatcher.Listener<EUIEvent>(OnClickCrazyWorldItem));
    G.ED.RemoveEventListener<EUIEvent>((Enum) CubieEventType.CLICK_CRAZY_WORLD_ITEM_LOCK, new EventDispatcher.Listener<EUIEvent>(OnClickCrazyWorldItemLock));
  }

  private int GetDataIndex(List<DataBase> _itemDataList, int _chapterID)
  {
    return _itemDataList.FindIndex(e => (e as ItemCrazyWorld.Data).chapterID == _chapterID);
  }

  private int GetDataIndex(int _dataID)
  {
    return itemDataList.FindIndex(e => e.dataID == _dataID);
  }

  private ItemCrazyWorld GetItem(int _dataID)
  {
    return itemList.Find(e => e.GetDataID() == _dataID) as ItemCrazyWorld;
  }

  /// <summary>
  /// Entries follow crazyList order; chapter names come from TableCrazy and lock states from
  /// G.LOBBY_CRA.
  /// </summary>
  private List<DataBase> GetItemDataList()
  {
    List<DataBase> dataBaseList = new List<DataBase>();
    for(int index = 0; index < G.LOBBY_CRA.crazyList.Count; ++index)
    {
      int _chapterID = G.LOBBY_CRA.crazyList[index];
      ItemCrazyWorld.Data data = new ItemCrazyWorld.Data(index);
      data.chapterName = Singleton<TableCrazy>.instance.GetChapterInfo(_chapterID).name;
      data.chapterID = _chapterID;
      data.state = G.LOBBY_CRA.GetState(_chapterID);
      dataBaseList.Add((DataBase) data);
    }
    // The placeholder is always appended, so with three chapters the list holds four entries and
    // the placeholder is built with 3.
    ItemCrazyWorld.Data data1 = new ItemCrazyWorld.Data(G.LOBBY_CRA.crazyList.Count);
    data1.notReady = true;
    dataBaseList.Add((DataBase) data1);
    return dataBaseList;
  }

  /// <summary>
  /// Passes every item transform plus the currently focused one, then starts playback.
  /// </summary>
  private void InitDragSoundPlyer(Transform _focusItem)
  {
    initDragSoundPlayer = true;
    List<Transform> transformList = new List<Transform>();
    for(int index = 0; index < itemList.Count; ++index)
      transformList.Add(itemList[index].transform);
    dragSoundPlayer.Init(transformList, _focusItem);
    dragSoundPlayer.Play();
  }

  private void SetMoveBtnState(int _focusDataID)
  {
    // Both buttons are hidden first. With four entries, index 0 shows only next, index 3 shows
    // only prev, and indexes 1 or 2 show both; an id that is not found gives -1, which shows only
    // next.
    btnPrev.gameObject.SetActive(false);
    btnNext.gameObject.SetActive(false);
    var num = GetDataIndex(_focusDataID);
    if(0 < num)
      btnPrev.gameObject.SetActive(true);
    if(num >= itemDataList.Count - 1)
      return;
    btnNext.gameObject.SetActive(true);
  }

  /// <summary>
  /// Deactivates dragPanel for _duration seconds so dragging cannot fight the button-driven move;
  /// each call restarts the timer.
  /// </summary>
  private void PreventRecenter(float _duration)
  {
    dragPanel.SetActive(false);
    if(null != dragPanelActiveCoroutine)
      StopCoroutine(dragPanelActiveCoroutine);
    dragPanelActiveCoroutine = StartCoroutine(DoAfterDelay(_duration, () => dragPanel.SetActive(true)));
  }

  private void OnFocusItem(ScrollViewItemBase _item)
  {
    // Repeated reports for the same entry are ignored; otherwise every item is unfocused before
    // the new one, so only one stays highlighted.
    if (curFocusDataID == _item.GetDataID())
      return;
    for (int index = 0; index < itemList.Count; ++index)
      (itemList[index] as ItemCrazyWorld).SetFocus(false);
    var itemCrazyWorld = _item as ItemCrazyWorld;
    curFocusDataID = itemCrazyWorld.GetDataID();
    curFocusChapterID = itemCrazyWorld.GetChapterID();
    itemCrazyWorld.SetFocus(true);
    SetMoveBtnState(curFocusDataID);
    focusNavi.SetFocus(GetDataIndex(curFocusDataID));
    if (initDragSoundPlayer)
      return;
    InitDragSoundPlyer(_item.transform);
  }

  private void OnClickCrazyWorldItem(EUIEvent _e)
  {
    var id = _e.id;
    // A second tap on the focused entry plays the select animation behind a block popup, and its
    // callback enters the chapter and then removes the block.
    if(curFocusDataID == id)
    {
      PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
      itemSelectSfx.Play();
      GetItem(id).PlayAct_Select(() =>
      {
        panelCrazyWorld.GoToChapter(curFocusChapterID);
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
      });
    }
    else
      CenterOn(id);
  }

  private void OnClickCrazyWorldItemLock(EUIEvent _e)
  {
    var id = _e.id;
    // Locked entries can be centered but never entered.
    if(curFocusDataID == id)
      return;
    CenterOn(id);
  }

  private void OnClick_Prev()
  {
    PreventRecenter(0.3f);
    var index = GetDataIndex(curFocusDataID) - 1;
    var dataId = itemDataList[index].dataID;
    // The buttons are updated right away from the target id instead of waiting for the focus
    // callback that follows CenterOn.
    SetMoveBtnState(dataId);
    CenterOn(dataId);
  }

  private void OnClick_Next()
  {
    PreventRecenter(0.3f);
    var index = GetDataIndex(curFocusDataID) + 1;
    var dataId = itemDataList[index].dataID;
    SetMoveBtnState(dataId);
    CenterOn(dataId);
  }

  private IEnumerator DoAfterDelay(float _delay, Action _do)
  {
    yield return new WaitForSeconds(_delay);
    _do();
  }
}
