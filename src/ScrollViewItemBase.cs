/*
 * Base for pooled list items. ScrollViewBase calls Init once with the pool slot and itself, then
 * feeds data through SetData, or through SetBaseData while repositioning, and calls SetScale and
 * the MoveVisual pair every frame when those effects are on. When moveLimitMark is assigned, Init
 * records each child and its starting local position, and visual moves shift every child
 * horizontally from that start.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ScrollViewItemBase : MonoBehaviour
{
    [SerializeField]
    private Transform moveLimitMark;
    /// <summary>
    /// Set by both SetData and SetBaseData; GetDataID reads it, so it must be set before any lookup
    /// by id.
    /// </summary>
    public DataBase data;

    protected ScrollViewBase scrollView;
    private float moveLimit;
    private float curMoveX;
    private List<Transform> children = new List<Transform>();
    private List<Vector3> childrenOriginLocalPos = new List<Vector3>();

    public int WrapIndex
    {
        get;
        set;
    }

    public virtual void SetData(DataBase _data)
    {
        data = _data;
    }

    public virtual void SetScale(float _scaleFactor)
    {
        Transform _scaleTarget = GetScaleTarget();
        _scaleTarget.transform.localScale = Vector3.one * _scaleFactor;
    }

    public virtual Transform GetScaleTarget()
    {
        return transform;
    }

    public void SetBaseData(DataBase _data)
    {
        data = _data;
    }

    public void Init(int _wrapIndex, ScrollViewBase _scrollView)
    {
        WrapIndex = _wrapIndex;
        scrollView = _scrollView;
        if (null != moveLimitMark)
        {
            moveLimit = Mathf.Abs(moveLimitMark.localPosition.x);

            Transform child = null;
            for (int i = 0; i < transform.childCount; i++)
            {
                child = transform.GetChild(i);
                children.Add(child);
                childrenOriginLocalPos.Add(child.localPosition);
            }
        }
    }

    public int GetDataID()
    {
        return data.dataID;
    }

    public void MoveVisualToLeft(float _rate)
    {
        float moveAmount = -1.0f * moveLimit * _rate;
        MoveVisual(moveAmount);
    }

    public void MoveVisualToRight(float _rate)
    {
        float moveAmount = 1.0f * moveLimit * _rate;
        MoveVisual(moveAmount);
    }

    protected virtual void MoveVisual(float _moveX)
    {
        // Repeats of the same offset are skipped. Example: moveLimit 20 with MoveVisualToLeft(0.5)
        // gives -10, so every recorded child sits 10 left of its start. Without moveLimitMark no
        // children are recorded and nothing moves.
        if (curMoveX == _moveX)
        {
            return;
        }

        curMoveX = _moveX;

        float moveX = 0f;
        for (int i = 0; i < children.Count; i++)
        {
            moveX = childrenOriginLocalPos[i].x + _moveX;
            children[i].localPosition = new Vector3(moveX, children[i].localPosition.y, children[i].localPosition.z);
        }
    }

    public class DataBase
    {
        public int dataID;
        public DataBase(int _dataID)
        {
            dataID = _dataID;
        }
    }
}
