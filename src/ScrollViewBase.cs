/*
 * Drives an NGUI UIWrapContent list in which a small pool of item objects is recycled over a
 * longer data list, scrolling vertically or horizontally as the scroll view's movement says. Init
 * stores the data and starts a coroutine that waits for the wrap content, creates the pool, hooks
 * an optional UICenterOnChild and applies any requested centering or reveal. Repositioning methods
 * share one pattern: raise ignoreSetData, ResetPosition to the stored origin, Move by a computed
 * amount, lower the flag, then UpdateAllItem. Optional per-frame coroutines scale items or shift
 * their visuals according to their distance from a centre.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

public abstract class ScrollViewBase : MonoBehaviour
{
    /// <summary>
    /// Recycles the item objects; its itemSize is the spacing that every position calculation here
    /// uses.
    /// </summary>
    [SerializeField]
    private UIWrapContent wrapContent = null;
    [SerializeField]
    private UIScrollView scrollView = null;
    /// <summary>
    /// World-space distance from the axis origin inside which ActItemScale eases item scale; beyond
    /// it items get plain scaleFactor.
    /// </summary>
    [SerializeField]
    private float distLimit = 1.0f;
    [SerializeField]
    private float scaleMax = 1.0f;
    [SerializeField]
    private float scaleFactor = 1.0f;
    /// <summary>
    /// When set, ActItemDistance shifts item visuals using centerMark and maxDistanceMark, so both
    /// marks must then be assigned.
    /// </summary>
    [SerializeField]
    private bool itemDistanceAct = false;
    [SerializeField]
    private Transform maxDistanceMark = null;
    [SerializeField]
    private Transform centerMark = null;
    /// <summary>
    /// Full data list; itemList holds only the pooled objects, never more of them than
    /// GetMaxItemNum.
    /// </summary>
    protected List<ScrollViewItemBase.DataBase> itemDataList = null;
    protected List<ScrollViewItemBase> itemList = null;
    protected Action<ScrollViewItemBase> onFocusItem = (ScrollViewItemBase ScrollViewItemBase) => { };
    protected Action onBeforeCreatingItems = () => { };
    
    private string itemPrefabPath = string.Empty;
    /// <summary>
    /// Scroll view position captured by Init; ResetPosition returns the view here, and every
    /// virtual item position is measured from this layout.
    /// </summary>
    private Vector3 originScrollViewLocalPos = Vector3.zero;
    /// <summary>
    /// Data index to center on once items exist; -1 means none, and the value is cleared after use.
    /// </summary>
    private int dataIndexForCenterOn = -1;
    /// <summary>
    /// While true, OnUpdateListItem assigns data with SetBaseData instead of the virtual SetData,
    /// so repositioning passes skip subclass refresh until UpdateAllItem runs.
    /// </summary>
    private bool ignoreSetData = false;
    /// <summary>
    /// Index into itemDataList of the item UICenterOnChild last reported; -1 until the first
    /// centering.
    /// </summary>
    private int curCenterDataIndex = -1;

    // スケーリングを行うかどうか
    private bool itemScaleAct = false;
    private UICenterOnChild centerOnChild = null;

    // ソートして表示を行う
    private int dataIdForSort = -1;

    public void Init(string _itemPrefabPath, List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        Init(_itemPrefabPath, _itemDataList, -1, false);
    }

    /// <summary>
    /// Does nothing for an empty list, which leaves itemList null. Otherwise it stores the settings
    /// and starts Init_Coroutine, so the items exist only after the wrap content has finished its
    /// own setup, not when this method returns.
    /// </summary>
    public void Init(string _itemPrefabPath, List<ScrollViewItemBase.DataBase> _itemDataList, int _dataIndexForCenterOn, bool _itemScaleAct)
    {
        if (_itemDataList.Count == 0)
        {
            return;
        }

        originScrollViewLocalPos = scrollView.transform.localPosition;

        itemPrefabPath = _itemPrefabPath;
        itemDataList = _itemDataList;
        dataIndexForCenterOn = _dataIndexForCenterOn;
        itemScaleAct = _itemScaleAct;

        new Task(Init_Coroutine());
    }

    public void InitWithSortToShowTarget(string _itemPrefabPath, List<ScrollViewItemBase.DataBase> _itemDataList, int _targetDataID)
    {
        // Has to be set before Init so that Init_Coroutine sees it; the coroutine clears it after
        // SortToShowPerfectly.
        dataIdForSort = _targetDataID;
        Init(_itemPrefabPath, _itemDataList);
    }

    /// <summary>
    /// Removes the entry with this dataID, which must be in the list, then rebuilds through
    /// SetDataList while keeping the scroll position.
    /// </summary>
    public void RemoveData(int _dataID)
    {
        int index = itemDataList.FindIndex((e) => e.dataID == _dataID);
        itemDataList.RemoveAt(index);
        SetDataList(itemDataList);
    }

    public void SetDataList(List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        SetDataList(_itemDataList, false);
    }

    /// <summary>
    /// Replaces the data and resizes the pool, then restores the layout. With _resetPos the view
    /// stays at its origin. Otherwise it returns to the previous position, goes back to the origin
    /// when everything fits, or pulls the end back when the last item has scrolled past the start
    /// edge.
    /// </summary>
    public void SetDataList(List<ScrollViewItemBase.DataBase> _itemDataList, bool _resetPos)
    {
        itemDataList = _itemDataList;
        ignoreSetData = true;
        CreateItems();

        Vector3 beforeSetData_targetPos = scrollView.transform.localPosition;

        // アイテムの数の変更に備えてリセット
        ResetPosition();

        if (_resetPos)
        {
            scrollView.DisableSpring();
        }
        else
        {
            Move(beforeSetData_targetPos);
            // With fewer entries the whole list may now fit, so the view goes back to the origin
            // instead of staying scrolled.
            if (true == IsAllItemInClipArea())
            {
                ResetPosition();
            }
            else if (true == IsLastItemOutsideMin())
            {
                // After removals the last entry lies beyond the start edge of the clip area, so
                // the list is shifted to put its end flush with the far edge.
                AttachToMax();
            }
        }

        ignoreSetData = false;
        UpdateAllItem();
    }

    /// <summary>
    /// Animated centering through UICenterOnChild. Returns silently when no pooled item currently
    /// holds _dataID or when the wrap content has no UICenterOnChild.
    /// </summary>
    public void CenterOn(int _dataID)
    {
        int index = itemList.FindIndex((ScrollViewItemBase e) => e.GetDataID() == _dataID);
        if (index == -1 || null == centerOnChild)
        {
            return;
        }
        centerOnChild.CenterOn(itemList[index].transform);
    }

    /// <summary>
    /// Jumps so the item for _dataID lands on the clip centre, then calls CenterOn so that
    /// UICenterOnChild settles it and fires onCenter, which updates curCenterDataIndex. Example:
    /// with the centre at y -150 and the virtual item at y -450 in a vertical list, Move(300) runs
    /// three 100-unit steps when itemSize is 100.
    /// </summary>
    public void CenterOnDirectly(int _dataID)
    {
        ignoreSetData = true;

        // The virtual position below assumes the reset layout, so the reset has to come first.
        ResetPosition();

        Vector3 virtualLocalPos = GetItemVirtualLocalPos(_dataID);
        float amount = GetAmountForSortOnCenter(virtualLocalPos);
        Move(amount);

        ignoreSetData = false;
        UpdateAllItem();

        CenterOn(_dataID);
    }

    public void CenterOnPrev()
    {
        // Steps relative to the index that onCenter last reported; before any centering (-1) this
        // does nothing.
        int prevDataIndex = curCenterDataIndex - 1;
        if (prevDataIndex < 0)
        {
            return;
        }
        int prevDataID = itemDataList[prevDataIndex].dataID;
        CenterOnDirectly(prevDataID);
    }

    public void CenterOnNext()
    {
        // From -1 the next index is 0, so the first item gets centered; at the last index nothing
        // happens.
        int nextDataIndex = curCenterDataIndex + 1;
        if (itemDataList.Count - 1 < nextDataIndex)
        {
            return;
        }
        int nextDataID = itemDataList[curCenterDataIndex + 1].dataID;
        CenterOnDirectly(nextDataID);
    }
    /// <summary>
    /// Scrolls only as far as needed to show the item fully. An item whose dataID is at or before
    /// the first fully visible one is aligned to the top or left edge, and any other item to the
    /// bottom or right edge. The choice treats ascending dataID as list order, and at least one
    /// item must already be fully visible.
    /// </summary>
    public void SortToShowPerfectly(int _dataID)
    {
        if (IsItemShownPerfectly(_dataID))
        {
            return;
        }

        ignoreSetData = true;

        GetAmountForSortToClipArea p = null;
        int firstItemDataOfShownPerfectly_dataID = GetFirstItemDataOfShownPerfectly().dataID;
        if (true == IsVertical())
        {
            if (_dataID <= firstItemDataOfShownPerfectly_dataID)
            {
                p = GetAmountForSortToClipAreaTop;
            }
            else
            {
                p = GetAmountForSortToClipAreaBottom;
            }
        }
        else
        {
            if (_dataID <= firstItemDataOfShownPerfectly_dataID)
            {
                p = GetAmountForSortToClipAreaLeft;
            }
            else
            {
                p = GetAmountForSortToClipAreaRight;
            }
        }

        ResetPosition();

        Vector3 virtualLocalPos = GetItemVirtualLocalPos(_dataID);
        float amount = p(virtualLocalPos);
        Move(amount);

        ignoreSetData = false;
        UpdateAllItem();
    }
    /// <summary>
    /// Size used for edge checks and alignment; a subclass can return the drawn size when it
    /// differs from the wrap spacing.
    /// </summary>
    protected virtual int GetItemVisualSize()
    {
        return GetItemSize();
    }

    /// <summary>
    /// Compares the total spacing of all data entries, not just the pooled items, against the clip
    /// length. Example: 4 entries of 100 against a 350 clip with padding 50 fit, because 400 &lt;=
    /// 400.
    /// </summary>
    protected bool IsAllItemInClipArea(float _padding)
    {
        float itemAllUseSize = itemDataList.Count * GetItemSize();
        return itemAllUseSize <= GetClipAreaSize() + _padding;
    }

    private float GetItemVisualHalfSize()
    {
        return GetItemVisualSize() * 0.5f;
    }

    private int GetItemSize()
    {
        return wrapContent.itemSize;
    }

    private float GetItemHalfSize()
    {
        return GetItemSize() * 0.5f;
    }

    private Vector3 GetItemLocalPosBasedWrapContent(Transform _item)
    {
        // Clip-area edges are measured in wrap content space, so item positions are converted into
        // the same frame.
        return wrapContent.transform.InverseTransformPoint(_item.position);
    }

    private int GetItemIndex(int _dataID)
    {
        int index = itemList.FindIndex((ScrollViewItemBase e) => e.data.dataID == _dataID);
        return index;
    }

    // Mark アイテムが ClipArea 内にちょうど収まっているかどうか
    private bool IsItemShownPerfectly(int _dataID)
    {
        // Only pooled items have a position, so an entry that the pool does not currently hold
        // counts as not shown.
        int index = GetItemIndex(_dataID);
        if (index == -1)
        {
            return false;
        }

        bool ret = false;
        Vector3 locaPos = GetItemLocalPosBasedWrapContent(itemList[index].transform);
        if (IsVertical())
        {
            float bottoItemPosY = locaPos.y - GetItemVisualHalfSize();
            float topItemPosY = locaPos.y + GetItemVisualHalfSize();
            if (GetClipAreaBottomBasedWrapContent() <= bottoItemPosY && topItemPosY <= GetClipAreaTopBasedWrapContent())
            {
                ret = true;
            }
        }
        else
        {
            float leftItemPosX = locaPos.x - GetItemVisualHalfSize();
            float rightItemPosX = locaPos.x + GetItemVisualHalfSize();
            if (GetClipAreaLeftBasedWrapContent() <= leftItemPosX && rightItemPosX <= GetClipAreaRightBasedWrapContent())
            {
                ret = true;
            }
        }
        return ret;
    }

    // Mark アイテムの端を ClipArea の端に合わせる移動量
    private delegate float GetAmountForSortToClipArea(Vector3 _targetLocalPos);

    /// <summary>
    /// Each of these four returns the signed shift along the axis that puts the matching item edge
    /// on the clip edge. Example for Top: clip top 200, item y 350 and a visual half size of 50
    /// give 200 - 400 = -200.
    /// </summary>
    private float GetAmountForSortToClipAreaLeft(Vector3 _targetLocalPos)
    {
        return GetClipAreaLeftBasedWrapContent() - (_targetLocalPos.x - GetItemVisualHalfSize());
    }

    private float GetAmountForSortToClipAreaRight(Vector3 _targetLocalPos)
    {
        return GetClipAreaRightBasedWrapContent() - (_targetLocalPos.x + GetItemVisualHalfSize());
    }

    private float GetAmountForSortToClipAreaTop(Vector3 _targetLocalPos)
    {
        return GetClipAreaTopBasedWrapContent() - (_targetLocalPos.y + GetItemVisualHalfSize());
    }

    private float GetAmountForSortToClipAreaBottom(Vector3 _targetLocalPos)
    {
        return GetClipAreaBottomBasedWrapContent() - (_targetLocalPos.y - GetItemVisualHalfSize());
    }

    /// <summary>
    /// Deactivating a GameObject stops its coroutines, so they are restarted here by name, each
    /// stopped first so it never runs twice. While itemList is still null this is skipped, because
    /// Init_Coroutine starts them itself.
    /// </summary>
    private void OnEnable()
    {
        if (true == itemScaleAct && null != itemList)
        {
            StopCoroutine("ActItemScale");
            StartCoroutine("ActItemScale");
        }
        if (itemDistanceAct && null != itemList)
        {
            StopCoroutine("ActItemDistance");
            StartCoroutine("ActItemDistance");
        }
    }

    private ScrollViewItemBase.DataBase GetData(int _dataID)
    {
        int index = itemDataList.FindIndex((ScrollViewItemBase.DataBase e) => e.dataID == _dataID);
        return itemDataList[index];
    }

    private ScrollViewItemBase.DataBase GetFirstItemDataOfShownPerfectly()
    {
        // Finds the fully visible pooled item with the smallest dataID by filtering with
        // IsItemShownPerfectly and sorting ascending.
        List<ScrollViewItemBase> itemList_ = itemList.FindAll((ScrollViewItemBase e) => IsItemShownPerfectly(e.GetDataID()));
        itemList_.Sort((ScrollViewItemBase _a, ScrollViewItemBase _b) => _a.GetDataID() - _b.GetDataID());
        return itemList_[0].data;
    }

    private IEnumerator ActItemScale()
    {
        // Runs every frame until stopped. Distance is the absolute world x or y of each scale
        // target, so scale depends on how near an item is to world zero on the scroll axis, with
        // EasingUtil.QuadIn applied to how deep it lies inside distLimit.
        while (true)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                Transform _scaleTarget = itemList[i].GetScaleTarget();
                float dist = 0f;
                if (true == IsVertical())
                {
                    dist = Mathf.Abs(_scaleTarget.transform.position.y);
                }
                else
                {
                    dist = Mathf.Abs(_scaleTarget.transform.position.x);
                }

                float _scaleFactor = 0f;
                if (dist < distLimit)
                {
                    _scaleFactor = EasingUtil.QuadIn(distLimit - dist, 1, scaleMax, distLimit) * scaleFactor;
                }
                else
                {
                    _scaleFactor = scaleFactor;
                }

                itemList[i].SetScale(_scaleFactor);
            }
            yield return null;
        }
    }

    private IEnumerator ActItemDistance()
    {
        // The centre is sampled once when this starts. Each frame the rate is the item's
        // horizontal world distance to centerMark divided by the distance from centerMark to
        // maxDistanceMark, capped at 1; items left of centre shift left and the others shift
        // right. Example: with the marks 2 apart, an item 1 unit left gets MoveVisualToLeft(0.5).
        Vector3 _centerPos = centerMark.position;
        float _maxItemDistanceInverse = 1.0f / Math.Abs((_centerPos.x - maxDistanceMark.position.x));
        float _moveRate = 0;
        while (true)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                _moveRate = Math.Abs(itemList[i].transform.position.x - _centerPos.x) * _maxItemDistanceInverse;
                if (1.0f < _moveRate)
                {
                    _moveRate = 1.0f;
                }
                if (itemList[i].transform.position.x < _centerPos.x)
                {
                    itemList[i].MoveVisualToLeft(_moveRate);
                }
                else
                {
                    itemList[i].MoveVisualToRight(_moveRate);
                }
            }
            yield return null;
        }
    }

    private void CenterOn_Init()
    {
        // Consumes the initial centering request once; the index points into itemDataList, not
        // into the pool.
        if (dataIndexForCenterOn != -1)
        {
            CenterOnDirectly(itemDataList[dataIndexForCenterOn].dataID);
            dataIndexForCenterOn = -1;
        }
    }

    private Vector3 GetCenterLocalPos()
    {
        Vector3 clipAreaBottomLeftLocalPos = GetClipAreaBottomLeftBaseWrapContent();
        Vector3 clipAreaTopRightLocalPos = GetClipAreaTopRightBaseWrapContent();
        // Midpoint of clip corners 0 and 2 in wrap content space, which is the point
        // CenterOnDirectly aligns items to.
        return Vector3.Lerp(clipAreaBottomLeftLocalPos, clipAreaTopRightLocalPos, 0.5f);
    }

    private Vector3 GetClipAreaBottomLeftBaseWrapContent()
    {
        // panel の下に WrapContent が配置されているので変換する
        Vector3 clipAreaBottomLeftWorld = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[0];
        return wrapContent.transform.InverseTransformPoint(clipAreaBottomLeftWorld);
    }

    private Vector3 GetClipAreaTopRightBaseWrapContent()
    {
        Vector3 clipAreaTopRightWorld = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[2];
        return wrapContent.transform.InverseTransformPoint(clipAreaTopRightWorld);
    }

    private float GetClipAreaLeftBasedWrapContent()
    {
        return GetClipAreaBottomLeftBaseWrapContent().x;
    }

    private float GetClipAreaRightBasedWrapContent()
    {
        return GetClipAreaTopRightBaseWrapContent().x;
    }

    private float GetClipAreaTopBasedWrapContent()
    {
        return GetClipAreaTopRightBaseWrapContent().y;
    }

    private float GetClipAreaBottomBasedWrapContent()
    {
        return GetClipAreaBottomLeftBaseWrapContent().y;
    }

    private float GetAmountForSortOnCenter(Vector3 _targetLocalPos)
    {
        Vector3 centerLocalPos = GetCenterLocalPos();

        float amount = 0;
        if (true == IsVertical())
        {
            amount = (centerLocalPos.y - _targetLocalPos.y);
        }
        else
        {
            amount = (centerLocalPos.x - _targetLocalPos.x);
        }
        return amount;
    }

    private void UpdateAllItem()
    {
        // アイテム数を変更した時に reset 対象になっていないアイテムが更新されない為、ここで更新を行う
        for (int i = 0; i < itemList.Count; i++)
        {
            // Each pooled item is matched back to its current data entry through its own dataID,
            // so that dataID must still be present in itemDataList.
            int dataID = itemList[i].GetDataID();
            int index = itemDataList.FindIndex((ScrollViewItemBase.DataBase e) => e.dataID == dataID);
            itemList[i].SetData(itemDataList[index]);
        }
    }

    /// <summary>
    /// Vertical: true when the last entry's top edge has reached the clip top, meaning it scrolled
    /// off past the start. Horizontal: true when its left edge is at or left of the clip's left
    /// edge. False when the last entry is not pooled.
    /// </summary>
    private bool IsLastItemOutsideMin()
    {
        int lastDataID = itemDataList[itemDataList.Count - 1].dataID;
        int lastItemIndex = itemList.FindIndex((ScrollViewItemBase e) => e.GetDataID() == lastDataID);
        if (lastItemIndex == -1)
        {
            return false;
        }

        Vector3 lastItemLocalPos = itemList[lastItemIndex].transform.localPosition;

        Vector3 clipAreaTopLeftWorld = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[1];
        Vector3 clipAreaTopLeftLocal = wrapContent.transform.InverseTransformPoint(clipAreaTopLeftWorld);

        if (true == IsVertical())
        {
            float beyondItemPosY = lastItemLocalPos.y + GetItemHalfSize();
            return clipAreaTopLeftLocal.y <= beyondItemPosY;
        }
        else
        {
            float beyondItemPosX = lastItemLocalPos.x - GetItemHalfSize();
            return beyondItemPosX <= clipAreaTopLeftLocal.x;
        }
    }

    /// <summary>
    /// Shifts the list so the last entry lies against panel corner 3: vertically its centre sits
    /// half an item above that corner's y, and horizontally half an item left of its x.
    /// </summary>
    private void AttachToMax()
    {
        int lastDataID = itemDataList[itemDataList.Count - 1].dataID;
        int lastItemIndex = itemList.FindIndex((ScrollViewItemBase e) => e.GetDataID() == lastDataID);
        if (lastItemIndex == -1)
        {
            return;
        }

        Vector3 clipAreaTopRightWorld = wrapContent.transform.parent.GetComponent<UIPanel>().worldCorners[3];
        Vector3 clipAreaTopRightLocal = wrapContent.transform.InverseTransformPoint(clipAreaTopRightWorld);

        if (IsVertical())
        {
            float itemPosY = clipAreaTopRightLocal.y + GetItemHalfSize();
            float amount = itemPosY - itemList[lastItemIndex].transform.localPosition.y;
            Move(amount);
        }
        else
        {
            float itemPosX = clipAreaTopRightLocal.x - GetItemHalfSize();
            float amount = itemPosX - itemList[lastItemIndex].transform.localPosition.x;
            Move(amount);
        }
    }

    /// <summary>
    /// Puts the scroll view back at its origin and lays out the wrap children by sibling index,
    /// downward at -i*itemSize when vertical and rightward at i*itemSize otherwise. Each child is
    /// activated before the wrap content reassigns them.
    /// </summary>
    private void ResetPosition()
    {
        scrollView.DisableSpring();

        Vector3 moveAmount = originScrollViewLocalPos - scrollView.transform.localPosition;
        scrollView.MoveRelative(moveAmount);

        for (int i = 0; i < wrapContent.transform.childCount; i++)
        {
            Transform child = wrapContent.transform.GetChild(i);
            if (true == IsVertical())
            {
                child.localPosition = new Vector3(0, -i * GetItemSize());
            }
            else
            {
                child.localPosition = new Vector3(i * GetItemSize(), 0);
            }
            child.gameObject.SetActive(true);
        }

        wrapContent.SortBasedOnScrollMovement();
    }

    private void Move(float _amount)
    {
        // Moves in steps no larger than one item size, keeping the sign of _amount; the last step
        // takes the remainder, so _amount reaches exactly zero. Example: 250 with itemSize 100
        // moves 100, 100, then 50. With 0 the loop never runs.
        float _dragAmountDefault = _amount / Mathf.Abs(_amount) * GetItemSize();
        float _dragAmount = _dragAmountDefault;

        while (_amount != 0)
        {
            if (Mathf.Abs(_amount) < Mathf.Abs(_dragAmount))
            {
                _dragAmount = _amount;
            }

            if (true == IsVertical())
            {
                scrollView.MoveRelative(new Vector3(0, _dragAmount));
            }
            else
            {
                scrollView.MoveRelative(new Vector3(_dragAmount, 0));
            }

            _amount -= _dragAmount;
        }
    }

    private void Move(Vector3 _targetPos)
    {
        // Converts a target local position into a Move along the scroll axis only.
        float amount = 0;
        if (IsVertical())
        {
            amount = _targetPos.y - scrollView.transform.localPosition.y;
        }
        else
        {
            amount = _targetPos.x - scrollView.transform.localPosition.x;
        }

        Move(amount);
    }

    public virtual void OnClick_Item(int _itemRealIndex, ScrollViewItemBase.DataBase _data) { }

    private IEnumerator Init_Coroutine()
    {
        // WrapContent の初期化を待つ
        while (true)
        {
            if (wrapContent.mFirstTime == false)
            {
                break;
            }
            yield return null;
        }

        // Order matters here: items must exist before centering, and centering runs before the
        // reveal and the animation coroutines start.
        onBeforeCreatingItems();

        CreateItems();

        centerOnChild = wrapContent.GetComponent<UICenterOnChild>();
        if (null != centerOnChild)
        {
            // Each settled centering records the data index of the centred item and passes the
            // item to onFocusItem.
            centerOnChild.onCenter = (GameObject _centeredObject) =>
            {
                ScrollViewItemBase _centerItem = _centeredObject.GetComponent<ScrollViewItemBase>();
                curCenterDataIndex = itemDataList.FindIndex((ScrollViewItemBase.DataBase e) => e.dataID == _centerItem.GetDataID());
                onFocusItem(_centerItem);
            };
        }

        if (dataIndexForCenterOn != -1)
        {
            CenterOn_Init();
        }

        if (dataIdForSort != -1)
        {
            SortToShowPerfectly(dataIdForSort);
            dataIdForSort = -1;
        }

        if (true == itemScaleAct)
        {
            StartCoroutine("ActItemScale");
        }
        if (itemDistanceAct)
        {
            StartCoroutine("ActItemDistance");
        }
    }

    private Vector3 GetItemVirtualLocalPos(int _dataID)
    {
        // 位置リセット後の並びでのアイテムの位置を算出
        int index = itemDataList.FindIndex((ScrollViewItemBase.DataBase e) => e.dataID == _dataID);

        Vector3 ret = Vector3.zero;
        // Offsets from the position of itemList[0] by data index times item size, so callers run
        // ResetPosition first. Example: index 3 with size 100 in a vertical list lies 300 below
        // itemList[0].
        Vector3 itemPos_First = itemList[0].transform.localPosition;
        if (true == IsVertical())
        {
            ret = itemPos_First - new Vector3(0, (GetItemSize() * index));
        }
        else
        {
            ret = itemPos_First + new Vector3(GetItemSize() * index, 0);
        }
        return ret;
    }

    private void CreateItems()
    {
        // Grows the pool toward the data count, never past GetMaxItemNum, or shrinks it from the
        // end, then reconfigures the wrap content.
        if (null == itemList)
        {
            itemList = new List<ScrollViewItemBase>();
        }

        // データが少ない時
        if (itemDataList.Count < itemList.Count)
        {
            int destroyCnt = itemList.Count - itemDataList.Count;
            for (int i = 0; i < destroyCnt; i++)
            {
                int index = (itemList.Count - 1);
                DestroyImmediate(itemList[index].gameObject);
                itemList.RemoveAt(index);
            }
        }
        // データが多い時
        else
        {
            GameObject itemPrefab = ResourceUtil.Load<GameObject>(itemPrefabPath);
            int MaxItemNum = GetMaxItemNum();

            int createCnt = itemDataList.Count - itemList.Count;
            for (int i = 0; i < createCnt; i++)
            {
                if (MaxItemNum <= itemList.Count)
                {
                    break;
                }
                ScrollViewItemBase item = NGUITools.AddChild(wrapContent.gameObject, itemPrefab).GetComponent<ScrollViewItemBase>();
                // Two-digit names such as 03 keep creation order when the wrap content sorts its
                // children alphabetically.
                item.name = string.Format("{0:00}", itemList.Count);
                // The index passed is the pool position, which OnUpdateListItem later uses as
                // _realIndex into itemList.
                item.Init(itemList.Count, this);
                itemList.Add(item);
            }
        }

        InitWrapContent();
    }

    private void InitWrapContent()
    {
        if (true == IsVertical())
        {
            // Vertical lists count downward, so their range is negative. Example: 10 entries give
            // minIndex -9 and maxIndex 0, and a single entry gives minIndex -1.
            wrapContent.minIndex = (0 < itemDataList.Count - 1 ? itemDataList.Count - 1 : 1) * -1;
            wrapContent.maxIndex = 0;
        }
        else
        {
            wrapContent.minIndex = 0;
            wrapContent.maxIndex = itemDataList.Count - 1;
        }
        wrapContent.onInitializeItem = OnUpdateListItem;

        wrapContent.SortAlphabetically();

        if (IsAllItemInClipArea())
        {
            // Set only to true here; this class never clears it.
            scrollView.disableDragIfFits = true;
        }
    }

    private bool IsVertical()
    {
        return UIScrollView.Movement.Vertical == scrollView.movement;
    }

    private bool IsAllItemInClipArea()
    {
        return IsAllItemInClipArea(0f);
    }

    private float GetClipAreaSize()
    {
        float clipAreaSize = 0;
        // Clip height (w) for vertical lists and width (z) otherwise, taken from the nearest
        // parent UIPanel's final clip region.
        if (true == IsVertical())
        {
            clipAreaSize = wrapContent.GetComponentInParent<UIPanel>().finalClipRegion.w;
        }
        else
        {
            clipAreaSize = wrapContent.GetComponentInParent<UIPanel>().finalClipRegion.z;
        }

        return clipAreaSize;
    }

    private int GetMaxItemNum()
    {
        // Pool size is the number of whole items that fit in the clip plus four spares. Example: a
        // 500 clip with itemSize 120 gives 4 + 4 = 8.
        int num = (int)(GetClipAreaSize() / GetItemSize());

        num += 4;

        return num;
    }

    private void OnUpdateListItem(GameObject _item, int _realIndex, int _dataIndex)
    {
        // realIndex picks the pooled item, and the absolute data index picks its data because
        // vertical indices are negative; indices past the end of the data are ignored.
        int dataIndex = Mathf.Abs(_dataIndex);
        if (itemDataList.Count <= dataIndex)
        {
            return;
        }
        if (true == ignoreSetData)
        {
            itemList[_realIndex].SetBaseData(itemDataList[dataIndex]);
        }
        else
        {
            itemList[_realIndex].SetData(itemDataList[dataIndex]);
        }
    }
}
